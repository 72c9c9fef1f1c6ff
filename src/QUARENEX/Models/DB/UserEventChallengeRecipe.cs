/*
 * Maps rows of the user_event_challenge_recipe table, each placing a recipe at a seat and slot
 * together with its quest, tool type, tag, shiny and completed flags and a hint timer.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_event_challenge_recipe")]
	public class UserEventChallengeRecipe : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("user_event_challenge_recipe_id")]
		public int UserEventChallengeRecipeId { get; set; }

		/// <summary>
		/// Seat and Slot each have a separate non-unique index rather than a combined key, so
		/// nothing in this mapping stops two rows from sharing one seat and slot.
		/// </summary>
		[Indexed, Column("seat")]
		public int Seat { get; set; }

		[Indexed, Column("slot")]
		public int Slot { get; set; }

		[Column("event_quest_id")]
		public int EventQuestId { get; set; }

		[Column("tool_type")]
		public string ToolType { get; set; }

		[Column("tag_id")]
		public int TagId { get; set; }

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
