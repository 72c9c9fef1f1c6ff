/*
 * Reads every DB EventRecipePool row and maps it to a model linking an event id to a recipe id
 * with an unlock diner level.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventRecipePoolDao
    {

 
        /// <summary>
        /// Copies four fields across one by one.
        /// </summary>
        private static EventRecipePool Map(QUARENEX.Models.DB.EventRecipePool record)
        {
            return new EventRecipePool()
            {
                EventRecipePoolId = record.EventRecipePoolId,
                EventId = record.EventId,
                RecipeId = record.RecipeId,
                UnlockDinerLevel = record.UnlockDinerLevel
            };
        }


        /// <summary>
        /// The query runs eagerly through ToList, and the mapping is deferred until the sequence is
        /// enumerated.
        /// </summary>
        public static IEnumerable<EventRecipePool> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventRecipePool>().ToList() select Map(record));
        }



    }
}
