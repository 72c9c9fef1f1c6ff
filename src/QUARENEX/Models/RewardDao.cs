/*
 * Reads every Reward row from the static data connection and returns them as business Reward
 * objects made by copying each column.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of Reward.
	/// </summary>
	public static class RewardDao
	{
		/// <summary>
		/// Maps one database row to a new business Reward; the six values pass through with no
		/// conversion or checks.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.Reward, QUARENEX.Business.Reward> Map = (record) =>
		{
			return new QUARENEX.Business.Reward()
			{
				RewardId = record.RewardId,
				RewardGroup = record.RewardGroup,
				RewardType = record.RewardType,
				RewardReferenceId = record.RewardReferenceId,
				RewardAmount = record.RewardAmount,
				RewardDuration = record.RewardDuration,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.Reward> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.Reward>().ToList().Select(Map);
		}
	}
}
