/*
 * Maps a shop_gacha_config row tied to a shop gacha id and a diner level range. The row holds two
 * ingredient entries, each with a type, rarity and quantity, plus a weight.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("shop_gacha_config")]
	public class ShopGachaConfig : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("shop_gacha_config_id")]
        public int ShopGachaConfigId { get; set; }
        /// <summary>
        /// The three lookup columns are indexed one by one, as in shop_gacha_bonus.
        /// </summary>
        [Indexed, Column("shop_gacha_id")]
        public int ShopGachaId { get; set; }
        [Indexed, Column("start_diner_level")]
        public int StartDinerLevel { get; set; }
        [Indexed, Column("end_diner_level")]
        public int EndDinerLevel { get; set; }
        /// <summary>
        /// Columns ending in 1 form the first ingredient entry, and those ending in 2 form the
        /// second.
        /// </summary>
        [Column("ingredient_type_1")]
        public string IngredientType1 { get; set; }
        [Column("ingredient_rarity_1")]
        public int IngredientRarity1 { get; set; }
        [Column("ingredient_quantity_1")]
        public int IngredientQuantity1 { get; set; }
        [Column("ingredient_type_2")]
        public string IngredientType2 { get; set; }
        [Column("ingredient_rarity_2")]
        public int IngredientRarity2 { get; set; }
        [Column("ingredient_quantity_2")]
        public int IngredientQuantity2 { get; set; }
        [Column("weight")]
        public float Weight { get; set; }
    }
}
