/*
 * Maps rows of the user_stats table: cook and quiz tallies, magic powder use, sharing flags,
 * invite counts, and a cached event id, event level and level start time.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_stats")]
	public class UserStats : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("user_stats_id")]
		public int UserStatsId { get; set; }

		[Column("used_cheat")]
		public bool UsedCheat { get; set; }

		[Column("win_food_quiz_count")]
		public int WinFoodQuizCount { get; set; }

		[Column("use_magic_powder_count")]
		public int UseMagicPowderCount { get; set; }

		[Column("cook_count")]
		public int CookCount { get; set; }

		[Column("shiny_cook_count")]
		public int ShinyCookCount { get; set; }

		[Column("level_dish_count")]
		public int LevelDishCount { get; set; }

		[Column("facebook_button_shown")]
		public bool FacebookButtonShown { get; set; }

		[Column("facebook_shared")]
		public bool FacebookShared { get; set; }

		[Column("cache_event_id")]
		public int CacheEventId { get; set; }

		[Column("cache_event_level")]
		public int CacheEventLevel { get; set; }

		/// <summary>
		/// This value is stored as a 64-bit integer, unlike the DateTime columns in user_data. Its
		/// unit and starting point are therefore set by whatever code writes it.
		/// </summary>
		[Column("cache_event_level_start_time")]
		public long CacheEventLevelStartTime { get; set; }

		[Column("fb_invite_overlay_count")]
		public int FBInviteOverlayCount { get; set; }

		[Column("fb_invite_accept_count")]
		public int FBInviteAcceptCount { get; set; }
	}
}
