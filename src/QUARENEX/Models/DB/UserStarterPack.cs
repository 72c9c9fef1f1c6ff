/*
 * Maps rows of the user_starter_pack table. Each row tracks one starter pack config with an action
 * type and its remaining time, a purchase flag and whether the automatic popup was shown.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_starter_pack")]
	public class UserStarterPack : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("user_starter_pack_id")]
		public int UserStarterPackId { get; set; }

		[Column("starter_pack_config_id")]
		public int StarterPackConfigId { get; set; }

		[Column("action_type")]
		public string ActionType { get; set; }

		[Column("action_remain_time")]
		public int ActionRemainTime { get; set; }

		[Column("purchased")]
		public bool Purchased { get; set; }

		[Column("auto_popup_shown")]
		public bool AutoPopupShown { get; set; }
	}
}
