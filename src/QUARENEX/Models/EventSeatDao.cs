/*
 * Maps each DB EventSeat row to a model pairing a seat with its unlock diner level.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventSeatDao
    {

 
        /// <summary>
        /// Copies only the two fields present on the row.
        /// </summary>
        private static EventSeat Map(QUARENEX.Models.DB.EventSeat record)
        {
            return new EventSeat()
            {
                Seat = record.Seat,
                UnlockDinerLevel = record.UnlockDinerLevel
            };
        }


        /// <summary>
        /// ToList fetches all rows now, and Select maps them as they are iterated.
        /// </summary>
        public static IEnumerable<EventSeat> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventSeat>().ToList() select Map(record));
        }



    }
}
