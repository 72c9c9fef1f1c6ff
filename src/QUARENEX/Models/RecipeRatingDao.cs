/*
 * Reads all DB RecipeRating rows into models holding a rating, the FV it requires and a serve coin
 * multiplier.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class RecipeRatingDao
    {

 
        /// <summary>
        /// Copies four fields straight across, and the multiplier is not applied here.
        /// </summary>
        private static RecipeRating Map(QUARENEX.Models.DB.RecipeRating record)
        {
            return new RecipeRating()
            {
                RecipeRatingId = record.RecipeRatingId,
                Rating = record.Rating,
                RequireFV = record.RequireFV,
                ServeCoinMultiplier = record.ServeCoinMultiplier
            };
        }


        /// <summary>
        /// The table is read eagerly through ToList, and each enumeration maps the rows again.
        /// </summary>
        public static IEnumerable<RecipeRating> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.RecipeRating>().ToList() select Map(record));
        }



    }
}
