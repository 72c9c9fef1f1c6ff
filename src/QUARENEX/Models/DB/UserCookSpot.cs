/*
 * Maps rows of the user_cook_spot table. Spot is the caller-set primary key, so there is at most
 * one row per spot, and each row records a tool, two ingredient ids, an action type, a remaining
 * time and a magic powder flag.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_cook_spot")]
	public class UserCookSpot : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("spot")]
		public int Spot { get; set; }

		[Column("tool_id")]
		public int ToolId { get; set; }

		[Column("ingredient_1_id")]
		public int Ingredient1Id { get; set; }

		[Column("ingredient_2_id")]
		public int Ingredient2Id { get; set; }

		[Column("action_type")]
		public string ActionType { get; set; }

		[Column("remain_time")]
		public int RemainTime { get; set; }

		[Column("with_magic_powder")]
		public bool WithMagicPowder { get; set; }
	}
}
