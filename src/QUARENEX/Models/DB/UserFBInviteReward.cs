/*
 * Maps rows of the user_fb_invite_reward table, keyed by a caller-supplied invite count, each
 * storing an integer invite state.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_fb_invite_reward")]
	public class UserFBInviteReward : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("invite_count")]
		public int InviteCount { get; set; }

		[Column("invite_state")]
		public int InviteState { get; set; }
	}
}
