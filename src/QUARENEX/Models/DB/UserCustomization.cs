/*
 * Maps rows of the user_customization table: unlocked and new flags keyed by a caller-supplied
 * CustomizationId, so there is one row per customization.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_customization")]
	public class UserCustomization : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("customization_id")]
		public int CustomizationId { get; set; }

		[Column("is_unlocked")]
		public bool IsUnlocked { get; set; }

		[Column("is_new")]
		public bool IsNew { get; set; }
	}
}
