/*
 * Maps rows of the user_customization_spot table, each placing a customization id under a
 * customization type, with a pet wait timer.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_customization_spot")]
	public class UserCustomizationSpot : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("user_customization_spot_id")]
		public int UserCustomizationSpotId { get; set; }

		/// <summary>
		/// This index is not unique, so several rows can share one customization type.
		/// </summary>
		[Indexed]
		[Column("customization_type")]
		public string CustomizationType { get; set; }

		[Column("customization_id")]
		public int CustomizationId { get; set; }

		[Column("remain_pet_wait_time")]
		public int RemainPetWaitTime { get; set; }
	}
}
