/*
 * Maps rows of the user_ingredient table, one per caller-supplied ingredient id, storing its
 * quantity along with new and pattern-discovered flags.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_ingredient")]
	public class UserIngredient : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("ingredient_id")]
		public int IngredientId { get; set; }

		[Column("quantity")]
		public int Quantity { get; set; }

		[Column("is_new")]
		public bool IsNew { get; set; }

		[Column("pattern_discovered")]
		public bool PatternDiscovered { get; set; }
	}
}
