/*
 * Maps one inventory_level row, keyed by a caller-supplied level, to a count plus the currency
 * type and amount stored for upgrading that level.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("inventory_level")]
	public class InventoryLevel : IDataAccessObject  {
        [PrimaryKey, Column("level")]
        public int Level { get; set; }
        [Column("count")]
        public int Count { get; set; }
        [Column("upgrade_currency_type")]
        public string UpgradeCurrencyType { get; set; }
        [Column("upgrade_currency_amount")]
        public int UpgradeCurrencyAmount { get; set; }
    }
}
