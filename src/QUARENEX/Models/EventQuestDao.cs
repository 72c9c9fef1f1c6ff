/*
 * Turns every DB EventQuest row into an EventQuest model holding its festival type, seat,
 * difficulty, unlock diner level, weight and event point and coin earnings.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventQuestDao
    {

 
        /// <summary>
        /// Eight fields are copied one by one, and no field is derived or validated.
        /// </summary>
        private static EventQuest Map(QUARENEX.Models.DB.EventQuest record)
        {
            return new EventQuest()
            {
                EventQuestId = record.EventQuestId,
                FestivalType = record.FestivalType,
                Seat = record.Seat,
                Difficulty = record.Difficulty,
                UnlockDinerLevel = record.UnlockDinerLevel,
                Weight = record.Weight,
                EarnEventPoint = record.EarnEventPoint,
                EarnCoin = record.EarnCoin
            };
        }


        /// <summary>
        /// ToList materialises the whole table at once, while Map is applied lazily per element; an
        /// empty table gives an empty sequence rather than null.
        /// </summary>
        public static IEnumerable<EventQuest> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventQuest>().ToList() select Map(record));
        }



    }
}
