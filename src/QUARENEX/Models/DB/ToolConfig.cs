/*
 * Maps a tool_config row, under a database-assigned id, that links a tool type string and an
 * ingredient rarity to a dish count.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("tool_config")]
	public class ToolConfig : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("tool_config_id")]
        public int ToolConfigId { get; set; }
        [Column("tool_type")]
        public string ToolType { get; set; }
        [Column("ingredient_rarity")]
        public int IngredientRarity { get; set; }
        [Column("dish_count")]
        public int DishCount { get; set; }
    }
}
