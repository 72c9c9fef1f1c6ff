/*
 * Maps rows of the user_first_open table: an auto-numbered list of stats types, each with an
 * opened flag. StatsType is neither indexed nor unique.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_first_open")]
	public class UserFirstOpen : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("user_first_open_id")]
		public int UserFirstOpenId { get; set; }

		[Column("stats_type")]
		public string StatsType { get; set; }

		[Column("opened")]
		public bool Opened { get; set; }
	}
}
