/*
 * Maps each DB IngredientGroupConfig row to a model that links an ingredient group to an
 * ingredient type.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class IngredientGroupConfigDao
    {

 
        /// <summary>
        /// Copies the id, the group and the type directly.
        /// </summary>
        private static IngredientGroupConfig Map(QUARENEX.Models.DB.IngredientGroupConfig record)
        {
            return new IngredientGroupConfig()
            {
                IngredientGroupConfigId = record.IngredientGroupConfigId,
                IngredientGroup = record.IngredientGroup,
                IngredientType = record.IngredientType
            };
        }


        /// <summary>
        /// The table is read eagerly per call, and Map is applied lazily as the caller iterates; a
        /// group with several types appears as several models.
        /// </summary>
        public static IEnumerable<IngredientGroupConfig> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.IngredientGroupConfig>().ToList() select Map(record));
        }



    }
}
