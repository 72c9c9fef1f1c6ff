/*
 * Maps a shop_slot row, under a database-assigned id, that gives the diner level stored for
 * unlocking an indexed slot number.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("shop_slot")]
	public class ShopSlot : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("shop_slot_id")]
        public int ShopSlotId { get; set; }
        [Indexed, Column("slot")]
        public int Slot { get; set; }
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
    }
}
