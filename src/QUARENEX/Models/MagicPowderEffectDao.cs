/*
 * Reads all DB MagicPowderEffect rows into models holding an effect type, an amount, an icon and a
 * weight.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class MagicPowderEffectDao
    {

 
        /// <summary>
        /// Five fields are copied unchanged, and Weight is passed through raw rather than
        /// normalised.
        /// </summary>
        private static MagicPowderEffect Map(QUARENEX.Models.DB.MagicPowderEffect record)
        {
            return new MagicPowderEffect()
            {
                MagicPowderEffectId = record.MagicPowderEffectId,
                EffectType = record.EffectType,
                Amount = record.Amount,
                Icon = record.Icon,
                Weight = record.Weight
            };
        }


        /// <summary>
        /// The query is executed eagerly through ToList, while the mapping is deferred; an empty
        /// table gives an empty sequence.
        /// </summary>
        public static IEnumerable<MagicPowderEffect> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.MagicPowderEffect>().ToList() select Map(record));
        }



    }
}
