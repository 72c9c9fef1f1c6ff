/*
 * Reads all DB FoodQuizConfig rows and maps each to a model holding an NPC id, a diner level
 * range, a recipe count, a reward currency type and reward settings.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class FoodQuizConfigDao
    {

 
        /// <summary>
        /// The model's MatchTagRecord takes its value from the row's MatchTagReward, and the other
        /// fields copy across under the same names.
        /// </summary>
        private static FoodQuizConfig Map(QUARENEX.Models.DB.FoodQuizConfig record)
        {
            return new FoodQuizConfig()
            {
                FoodQuizConfigId = record.FoodQuizConfigId,
                NpcId = record.NpcId,
                StartDinerLevel = record.StartDinerLevel,
                EndDinerLevel = record.EndDinerLevel,
                RecipeCount = record.RecipeCount,
                RewardCurrencyType = record.RewardCurrencyType,
                MatchTagRecord = record.MatchTagReward,
                BonusReward = record.BonusReward
            };
        }


        /// <summary>
        /// ToList loads every row at call time, and Map runs again on each pass over the result.
        /// </summary>
        public static IEnumerable<FoodQuizConfig> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.FoodQuizConfig>().ToList() select Map(record));
        }



    }
}
