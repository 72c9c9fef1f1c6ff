/*
 * Maps rows of the user_data table. Each row is a wide record of the player's profile, currencies,
 * levels, countdown timers, event progress and launch bookkeeping, and sqlite-net reads and writes
 * each property below as its named column.
 */
using UnityEngine;
using System;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_data")]
	public class UserData : Melsatra.Data.IDataAccessObject
	{
		/// <summary>
		/// SQLite assigns UserId on insert, and sqlite-net copies the value back into the object.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		[Column("user_id")]
		public int UserId { get; set; }

		[Column("name")]
		public string Name { get; set; }

		[Column("gender")]
		public string Gender { get; set; }

		[Column("user_coin")]
		public int UserCoin { get; set; }

		[Column("user_gem")]
		public int UserGem { get; set; }

		[Column("user_cash")]
		public int UserCash { get; set; }

		[Column("user_magic_powder")]
		public int UserMagicPowder { get; set; }

		[Column("shop_buy_refresh_remain_time")]
		public int ShopBuyRefreshRemainTime { get; set; }

		[Column("diner_level")]
		public int DinerLevel { get; set; }

		[Column("inventory_level")]
		public int InventoryLevel { get; set; }

		[Column("next_shiny_remain_count")]
		public int NextShinyRemainCount { get; set; }

		[Column("npc_appear_remain_time")]
		public int NpcAppearRemainTime { get; set; }

		[Column("current_npc_id")]
		public int CurrentNpcId { get; set; }

		[Column("current_trigger_event_id")]
		public int CurrentTriggerEventId { get; set; }

		[Column("chef_challenge_bubble_shown")]
		public bool ChefChallengeBubbleShown { get; set; }

		[Column("video_event_recover_time")]
		public int VideoEventRecoverTime { get; set; }

		[Column("video_retry_recover_time")]
		public int VideoRetryRecoverTime { get; set; }

		[Column("user_event_point")]
		public int UserEventPoint { get; set; }

		[Column("current_event_reward_level")]
		public int CurrentEventRewardLevel { get; set; }

		[Column("event_pack_event_id")]
		public int EventPackEventId { get; set; }

		[Column("event_pack_remain_time")]
		public int EventPackRemainTime { get; set; }

		[Column("passive_gem_remain_time")]
		public int PassiveGemRemainTime { get; set; }

		/// <summary>
		/// sqlite-net stores bool columns such as this one as integers 0 or 1.
		/// </summary>
		[Column("inited")]
		public bool Inited { get; set; }

		/// <summary>
		/// sqlite-net stores DateTime values in the format chosen by the connection settings.
		/// LaunchTime and SignOutTime must therefore be read with the same settings they were
		/// written with.
		/// </summary>
		[Column("launch_time")]
		public DateTime LaunchTime { get; set; }

		[Column("launch_version")]
		public string LaunchVersion { get; set; }

		/// <summary>
		/// GameTime is a float while the other timers here are int, so it can hold fractional
		/// values.
		/// </summary>
		[Column("game_time")]
		public float GameTime { get; set; }

		[Column("sign_out_time")]
		public DateTime SignOutTime { get; set; }

		[Column("show_diner_level_up")]
		public bool ShowDinerLevelUp { get; set; }

		[Column("show_shop_refreshed")]
		public bool ShowShopRefreshed { get; set; }
	}
}
