/*
 * Reads every DB DinerLevel row and turns each into a separate DinerLevel model carrying the
 * level, reward group, normal gacha energy and two chef challenge NPC ids.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class DinerLevelDao
    {

 
        /// <summary>
        /// Copies five fields one by one, and any model field not listed keeps its default value.
        /// </summary>
        private static DinerLevel Map(QUARENEX.Models.DB.DinerLevel record)
        {
            return new DinerLevel()
            {
                Level = record.Level,
                RewardGroup = record.RewardGroup,
                NormalGachaEnergy = record.NormalGachaEnergy,
                ChefChallengeBubbleNpcId = record.ChefChallengeBubbleNpcId,
                ChefChallengeNpcId = record.ChefChallengeNpcId
            };
        }


        /// <summary>
        /// ToList runs the table query at call time, but the select is deferred, so Map runs again
        /// on each enumeration; an empty table yields an empty sequence.
        /// </summary>
        public static IEnumerable<DinerLevel> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.DinerLevel>().ToList() select Map(record));
        }



    }
}
