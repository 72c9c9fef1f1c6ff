/*
 * Maps a shop_buy_config row: for an indexed slot and a start and end diner level, an ingredient
 * id and quantity, an unlock type and amount, a weight and an event id.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("shop_buy_config")]
	public class ShopBuyConfig : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("shop_buy_config_id")]
        public int ShopBuyConfigId { get; set; }
        [Indexed, Column("slot")]
        public int Slot { get; set; }
        /// <summary>
        /// The start and end levels are separate columns, and no constraint ties them together.
        /// </summary>
        [Column("start_diner_level")]
        public int StartDinerLevel { get; set; }
        [Column("end_diner_level")]
        public int EndDinerLevel { get; set; }
        [Column("ingredient_id")]
        public int IngredientId { get; set; }
        [Column("quantity")]
        public int Quantity { get; set; }
        [Column("unlock_type")]
        public string UnlockType { get; set; }
        [Column("unlock_require_amount")]
        public int UnlockRequireAmount { get; set; }
        [Column("weight")]
        public float Weight { get; set; }
        [Column("event_id")]
        public int EventId { get; set; }
    }
}
