/*
 * Converts each DB EventTagPool row into a model linking an event id to a tag id and an unlock
 * diner level.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventTagPoolDao
    {

 
        /// <summary>
        /// A straight copy of four fields.
        /// </summary>
        private static EventTagPool Map(QUARENEX.Models.DB.EventTagPool record)
        {
            return new EventTagPool()
            {
                EventTagPoolId = record.EventTagPoolId,
                EventId = record.EventId,
                TagId = record.TagId,
                UnlockDinerLevel = record.UnlockDinerLevel
            };
        }


        /// <summary>
        /// ToList loads the full table on each call, and the projection runs lazily, so an empty
        /// table gives an empty sequence.
        /// </summary>
        public static IEnumerable<EventTagPool> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventTagPool>().ToList() select Map(record));
        }



    }
}
