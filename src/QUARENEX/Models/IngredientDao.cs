/*
 * Reads every DB Ingredient row and builds an Ingredient model holding unlock level, sort order,
 * type, rarity, icon, discovery pattern data, gacha FV gain, initial quantity and event id.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class IngredientDao
    {

 
        /// <summary>
        /// Thirteen fields are copied one by one, and the pattern and its width and height are
        /// passed through as stored, without checking that they agree.
        /// </summary>
        private static Ingredient Map(QUARENEX.Models.DB.Ingredient record)
        {
            return new Ingredient()
            {
                IngredientId = record.IngredientId,
                UnlockDinerLevel = record.UnlockDinerLevel,
                SortOrder = record.SortOrder,
                IngredientType = record.IngredientType,
                Rarity = record.Rarity,
                Icon = record.Icon,
                RequireDiscoverPattern = record.RequireDiscoverPattern,
                Pattern = record.Pattern,
                PatternHeight = record.PatternHeight,
                PatternWidth = record.PatternWidth,
                GachaFVGain = record.GachaFVGain,
                InitQuantity = record.InitQuantity,
                EventId = record.EventId
            };
        }


        /// <summary>
        /// ToList runs the query on each call, and because the select is deferred, enumerating
        /// twice creates two sets of Ingredient objects.
        /// </summary>
        public static IEnumerable<Ingredient> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.Ingredient>().ToList() select Map(record));
        }



    }
}
