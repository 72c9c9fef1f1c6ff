/*
 * Loads the DB EventReward table and returns models that give, per event and level, the required
 * event points and a reward group.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventRewardDao
    {

 
        /// <summary>
        /// Five fields are copied straight across, and the row order is kept as returned.
        /// </summary>
        private static EventReward Map(QUARENEX.Models.DB.EventReward record)
        {
            return new EventReward()
            {
                EventRewardId = record.EventRewardId,
                EventId = record.EventId,
                Level = record.Level,
                RequireEventPoint = record.RequireEventPoint,
                RewardGroup = record.RewardGroup
            };
        }


        /// <summary>
        /// Every call re-reads the table, and each enumeration builds new model objects.
        /// </summary>
        public static IEnumerable<EventReward> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventReward>().ToList() select Map(record));
        }



    }
}
