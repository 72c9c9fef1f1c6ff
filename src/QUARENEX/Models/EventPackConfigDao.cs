/*
 * Reads the DB EventPackConfig table and returns one model per row, linking an event id to a store
 * product id and a starter pack config id.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventPackConfigDao
    {

 
        /// <summary>
        /// Copies four fields straight across without any lookup.
        /// </summary>
        private static EventPackConfig Map(QUARENEX.Models.DB.EventPackConfig record)
        {
            return new EventPackConfig()
            {
                EventPackConfigId = record.EventPackConfigId,
                EventId = record.EventId,
                StoreProductId = record.StoreProductId,
                CurrentStarterPackConfigId = record.CurrentStarterPackConfigId
            };
        }


        /// <summary>
        /// Each call reads the table again, and iterating the result twice maps twice, giving
        /// distinct objects with equal values.
        /// </summary>
        public static IEnumerable<EventPackConfig> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventPackConfig>().ToList() select Map(record));
        }



    }
}
