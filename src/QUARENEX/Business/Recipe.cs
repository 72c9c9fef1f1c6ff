/*
 * Holds one recipe's data: an icon, ingredient group and tag group numbers, a ToolType string, the
 * unlocking diner level, a serve coin amount, a hint time, a gem step and an event id.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class Recipe
	{
		public Recipe()
		{
		}
		public int RecipeId { get; set; }
		public string Icon { get; set; }
		public int IngredientGroup { get; set; }
		public int TagGroup { get; set; }
		public string ToolType { get; set; }
		public int UnlockDinerLevel { get; set; }
		public int ServeCoin { get; set; }
		public int ShowHintTime { get; set; }
		public int RequireGemStep { get; set; }
		public int EventId { get; set; }
	}
}
