/*
 * Loads all DB EventChallengeRecipe rows and maps each to an EventChallengeRecipe model holding
 * its quest id, slot, chef challenge type, tool type and rating.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class EventChallengeRecipeDao
    {

 
        /// <summary>
        /// This is a plain copy of six fields with no lookup or range check, so stored values pass
        /// through unchanged.
        /// </summary>
        private static EventChallengeRecipe Map(QUARENEX.Models.DB.EventChallengeRecipe record)
        {
            return new EventChallengeRecipe()
            {
                EventChallengeRecipeId = record.EventChallengeRecipeId,
                EventQuestId = record.EventQuestId,
                Slot = record.Slot,
                ChefChallengeType = record.ChefChallengeType,
                ToolType = record.ToolType,
                Rating = record.Rating
            };
        }


        /// <summary>
        /// Rows are fetched once per call through ToList, and the mapping happens lazily as the
        /// caller iterates.
        /// </summary>
        public static IEnumerable<EventChallengeRecipe> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.EventChallengeRecipe>().ToList() select Map(record));
        }



    }
}
