/*
 * Maps rows of the user_buff table, each holding an amount and a remaining time for one buff.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_buff")]
	public class UserBuff : Melsatra.Data.IDataAccessObject
	{
		/// <summary>
		/// The caller supplies this key, so there is at most one row per buff id.
		/// </summary>
		[PrimaryKey]
		[Column("buff_id")]
		public int BuffId { get; set; }

		[Column("buff_amount")]
		public float BuffAmount { get; set; }

		[Column("remain_time")]
		public int RemainTime { get; set; }
	}
}
