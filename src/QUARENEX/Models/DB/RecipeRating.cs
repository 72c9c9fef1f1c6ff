/*
 * Maps a recipe_rating row with a database-assigned id: an indexed rating number, an int stored as
 * RequireFV, and a float serve coin multiplier.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("recipe_rating")]
	public class RecipeRating : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("recipe_rating_id")]
        public int RecipeRatingId { get; set; }
        [Indexed, Column("rating")]
        public int Rating { get; set; }
        [Column("require_fv")]
        public int RequireFV { get; set; }
        [Column("serve_coin_multiplier")]
        public float ServeCoinMultiplier { get; set; }
    }
}
