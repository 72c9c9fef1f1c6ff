/*
 * Maps a shop_gacha row: a step value, retry currency type, amount and step, refill energy time
 * and gem count, an event id with its energy, and an unlocking tool type.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("shop_gacha")]
	public class ShopGacha : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("shop_gacha_id")]
        public int ShopGachaId { get; set; }
        [Column("step")]
        public int Step { get; set; }
        [Column("retry_currency_type")]
        public string RetryCurrencyType { get; set; }
        [Column("retry_currency_amount")]
        public int RetryCurrencyAmount { get; set; }
        [Column("retry_step")]
        public int RetryStep { get; set; }
        [Column("refill_energy_time")]
        public int RefillEnergyTime { get; set; }
        [Column("refill_gem")]
        public int RefillGem { get; set; }
        [Column("event_id")]
        public int EventId { get; set; }
        [Column("event_gacha_energy")]
        public int EventGachaEnergy { get; set; }
        /// <summary>
        /// UnlockByToolType is a string, matching the string ToolType columns of tool, tool_config
        /// and recipe rather than a numeric tool id.
        /// </summary>
        [Column("unlock_by_tool_type")]
        public string UnlockByToolType { get; set; }
    }
}
