/*
 * Maps rows of the user_chef_challenge_recipe table. Slot is the caller-set primary key, so there
 * is at most one row per slot, and each row records the recipe, its shiny and completed flags and
 * a hint timer.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_chef_challenge_recipe")]
	public class UserChefChallengeRecipe : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("slot")]
		public int Slot { get; set; }

		[Column("recipe_id")]
		public int RecipeId { get; set; }

		[Column("shiny")]
		public bool Shiny { get; set; }

		[Column("completed")]
		public bool Completed { get; set; }

		[Column("show_hint_remain_time")]
		public int ShowHintRemainTime { get; set; }
	}
}
