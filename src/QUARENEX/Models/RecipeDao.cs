/*
 * Maps each DB Recipe row to a Recipe model holding its icon, ingredient and tag groups, tool
 * type, unlock level, serve coin, hint time, gem step requirement and event id.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class RecipeDao
    {

 
        /// <summary>
        /// Ten fields are copied unchanged, and the groups stay as ids rather than being resolved
        /// into ingredients or tags.
        /// </summary>
        private static Recipe Map(QUARENEX.Models.DB.Recipe record)
        {
            return new Recipe()
            {
                RecipeId = record.RecipeId,
                Icon = record.Icon,
                IngredientGroup = record.IngredientGroup,
                TagGroup = record.TagGroup,
                ToolType = record.ToolType,
                UnlockDinerLevel = record.UnlockDinerLevel,
                ServeCoin = record.ServeCoin,
                ShowHintTime = record.ShowHintTime,
                RequireGemStep = record.RequireGemStep,
                EventId = record.EventId
            };
        }


        /// <summary>
        /// ToList loads every recipe row per call, and the mapping is lazy, so repeated enumeration
        /// builds new Recipe objects each time.
        /// </summary>
        public static IEnumerable<Recipe> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.Recipe>().ToList() select Map(record));
        }



    }
}
