/*
 * Reads every DB EventSequence row into a model holding a seat, a festival type, a sequence value
 * and a difficulty, along with its id.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventSequenceDao
    {

 
        /// <summary>
        /// Five fields are copied across without any transformation.
        /// </summary>
        private static EventSequence Map(QUARENEX.Models.DB.EventSequence record)
        {
            return new EventSequence()
            {
                EventSequenceId = record.EventSequenceId,
                Seat = record.Seat,
                FestivalType = record.FestivalType,
                Sequence = record.Sequence,
                Difficulty = record.Difficulty
            };
        }


        /// <summary>
        /// The table is read eagerly through ToList, but each enumeration of the result runs Map
        /// again and yields fresh objects.
        /// </summary>
        public static IEnumerable<EventSequence> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventSequence>().ToList() select Map(record));
        }



    }
}
