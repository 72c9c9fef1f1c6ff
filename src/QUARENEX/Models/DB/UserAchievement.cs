/*
 * Maps rows of the user_achievement table, each storing an achievement type with a level, an
 * amount and a submitted flag.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_achievement")]
	public class UserAchievement : Melsatra.Data.IDataAccessObject
	{
		/// <summary>
		/// SQLite assigns this key on insert. AchievementType is neither indexed nor unique.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		[Column("achievement_id")]
		public int AchievementId { get; set; }

		[Column("achievement_type")]
		public string AchievementType { get; set; }

		[Column("level")]
		public int Level { get; set; }

		[Column("amount")]
		public int Amount { get; set; }

		[Column("social_achievement_submitted")]
		public bool SocialAchievementSubmitted { get; set; }
	}
}
