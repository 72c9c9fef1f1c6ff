/*
 * Maps every DB FBInviteReward row to a model holding an invite count, a reward group and a
 * special frame value.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class FBInviteRewardDao
    {

 
        /// <summary>
        /// Copies three fields across, and the row has no separate id.
        /// </summary>
        private static FBInviteReward Map(QUARENEX.Models.DB.FBInviteReward record)
        {
            return new FBInviteReward()
            {
                InviteCount = record.InviteCount,
                RewardGroup = record.RewardGroup,
                SpecialFrame = record.SpecialFrame
            };
        }


        /// <summary>
        /// Rows are read eagerly per call, while the mapping to models is deferred until
        /// enumeration.
        /// </summary>
        public static IEnumerable<FBInviteReward> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.FBInviteReward>().ToList() select Map(record));
        }



    }
}
