/*
 * Turns every DB InventoryLevel row into a model holding a level, a count and the currency type
 * and amount needed to upgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class InventoryLevelDao
    {

 
        /// <summary>
        /// Copies four fields across with no derived values.
        /// </summary>
        private static InventoryLevel Map(QUARENEX.Models.DB.InventoryLevel record)
        {
            return new InventoryLevel()
            {
                Level = record.Level,
                Count = record.Count,
                UpgradeCurrencyType = record.UpgradeCurrencyType,
                UpgradeCurrencyAmount = record.UpgradeCurrencyAmount
            };
        }


        /// <summary>
        /// ToList fetches all rows at once, and each enumeration of the result maps them again into
        /// new objects.
        /// </summary>
        public static IEnumerable<InventoryLevel> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.InventoryLevel>().ToList() select Map(record));
        }



    }
}
