/*
 * Maps a recipe row: icon, ingredient and tag group numbers, tool type, unlock diner level, serve
 * coin, hint time, gem step and event id.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("recipe")]
	public class Recipe : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("recipe_id")]
        public int RecipeId { get; set; }
        [Column("icon")]
        public string Icon { get; set; }
        [Column("ingredient_group")]
        public int IngredientGroup { get; set; }
        /// <summary>
        /// TagGroup shares its column name with the tag_group key of tag_group_config, but no
        /// foreign key is declared.
        /// </summary>
        [Column("tag_group")]
        public int TagGroup { get; set; }
        [Column("tool_type")]
        public string ToolType { get; set; }
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
        [Column("serve_coin")]
        public int ServeCoin { get; set; }
        [Column("show_hint_time")]
        public int ShowHintTime { get; set; }
        [Column("require_gem_step")]
        public int RequireGemStep { get; set; }
        [Column("event_id")]
        public int EventId { get; set; }
    }
}
