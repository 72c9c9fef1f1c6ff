/*
 * Maps a shop_gacha_bonus row tied to a shop gacha id and a diner level range. The row holds two
 * currency type and amount pairs, a bonus coin count and amount, and a weight.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("shop_gacha_bonus")]
	public class ShopGachaBonus : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("shop_gacha_bonus_id")]
        public int ShopGachaBonusId { get; set; }
        /// <summary>
        /// ShopGachaId, StartDinerLevel and EndDinerLevel each get their own index, not a combined
        /// one.
        /// </summary>
        [Indexed, Column("shop_gacha_id")]
        public int ShopGachaId { get; set; }
        [Indexed, Column("start_diner_level")]
        public int StartDinerLevel { get; set; }
        [Indexed, Column("end_diner_level")]
        public int EndDinerLevel { get; set; }
        /// <summary>
        /// The columns pair by number: type 1 goes with amount 1, and type 2 goes with amount 2.
        /// </summary>
        [Column("currency_type_1")]
        public string CurrencyType1 { get; set; }
        [Column("currency_amount_1")]
        public int CurrencyAmount1 { get; set; }
        [Column("currency_type_2")]
        public string CurrencyType2 { get; set; }
        [Column("currency_amount_2")]
        public int CurrencyAmount2 { get; set; }
        [Column("bonus_coin_count")]
        public int BonusCoinCount { get; set; }
        [Column("bonus_coin_amount")]
        public int BonusCoinAmount { get; set; }
        [Column("weight")]
        public float Weight { get; set; }
    }
}
