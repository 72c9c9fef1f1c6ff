/*
 * Loads every DB OtherText row into a model holding a text type, a reference id and one string per
 * language: EN, ZHTW, ZHCN, JP, KR, FR and TH.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class OtherTextDao
    {

 
        /// <summary>
        /// Every language string is copied as stored, so a missing translation stays empty or null
        /// as in the row, with no fallback to another language.
        /// </summary>
        private static OtherText Map(QUARENEX.Models.DB.OtherText record)
        {
            return new OtherText()
            {
                OtherTextId = record.OtherTextId,
                OtherTextType = record.OtherTextType,
                ReferenceId = record.ReferenceId,
                TextEN = record.TextEN,
                TextZHTW = record.TextZHTW,
                TextZHCN = record.TextZHCN,
                TextJP = record.TextJP,
                TextKR = record.TextKR,
                TextFR = record.TextFR,
                TextTH = record.TextTH
            };
        }


        /// <summary>
        /// Rows are fetched eagerly with ToList, and the models are built as the result is
        /// iterated.
        /// </summary>
        public static IEnumerable<OtherText> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.OtherText>().ToList() select Map(record));
        }



    }
}
