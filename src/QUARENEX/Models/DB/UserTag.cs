/*
 * Maps rows of the user_tag table, storing a match count per caller-supplied tag id.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_tag")]
	public class UserTag : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("tag_id")]
		public int TagId { get; set; }

		[Column("match_count")]
		public int MatchCount { get; set; }
	}
}
