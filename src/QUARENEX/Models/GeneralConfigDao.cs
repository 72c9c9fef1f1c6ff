/*
 * Loads the DB GeneralConfig table as key and value models, one per row.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class GeneralConfigDao
    {

 
        /// <summary>
        /// Key and Value are copied unchanged, so two rows with the same key both appear in the
        /// result.
        /// </summary>
        private static GeneralConfig Map(QUARENEX.Models.DB.GeneralConfig record)
        {
            return new GeneralConfig()
            {
                GeneralConfigId = record.GeneralConfigId,
                Key = record.Key,
                Value = record.Value
            };
        }


        /// <summary>
        /// The table is materialised through ToList, and the models are built lazily when iterated.
        /// </summary>
        public static IEnumerable<GeneralConfig> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.GeneralConfig>().ToList() select Map(record));
        }



    }
}
