/*
 * Maps rows of the user_recipe table, one per caller-supplied recipe id, storing counters, a
 * rating, a gem step and flags for hint, unlock, shiny discovery and newness.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_recipe")]
	public class UserRecipe : Melsatra.Data.IDataAccessObject
	{
		/// <summary>
		/// A plain insert with an id that already exists fails on the primary key constraint.
		/// </summary>
		[PrimaryKey]
		[Column("recipe_id")]
		public int RecipeId { get; set; }

		[Column("fv")]
		public int FV { get; set; }

		[Column("gacha_count")]
		public int GachaCount { get; set; }

		[Column("recipe_pool_gacha_count")]
		public int RecipePoolGachaCount { get; set; }

		[Column("rating")]
		public int Rating { get; set; }

		[Column("show_hint")]
		public bool ShowHint { get; set; }

		[Column("is_unlocked")]
		public bool IsUnlocked { get; set; }

		[Column("shiny_discovered")]
		public bool ShinyDiscovered { get; set; }

		[Column("is_new")]
		public bool IsNew { get; set; }

		[Column("gem_step")]
		public int GemStep { get; set; }
	}
}
