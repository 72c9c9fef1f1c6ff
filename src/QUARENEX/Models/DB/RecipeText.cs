/*
 * Maps a recipe_text row that holds the text for one recipe id and text type in seven language
 * columns. Both lookup columns are indexed.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("recipe_text")]
	public class RecipeText : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("recipe_text_id")]
        public int RecipeTextId { get; set; }
        /// <summary>
        /// RecipeId matches the key column name of the recipe table but has no declared foreign
        /// key, and nothing here makes the id and type pair unique.
        /// </summary>
        [Indexed, Column("recipe_id")]
        public int RecipeId { get; set; }
        [Indexed, Column("recipe_text_type")]
        public string RecipeTextType { get; set; }
        [Column("text_en")]
        public string TextEN { get; set; }
        [Column("text_zhtw")]
        public string TextZHTW { get; set; }
        [Column("text_zhcn")]
        public string TextZHCN { get; set; }
        [Column("text_jp")]
        public string TextJP { get; set; }
        [Column("text_kr")]
        public string TextKR { get; set; }
        [Column("text_fr")]
        public string TextFR { get; set; }
        [Column("text_th")]
        public string TextTH { get; set; }
    }
}
