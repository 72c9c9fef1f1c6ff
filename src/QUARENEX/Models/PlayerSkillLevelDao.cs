/*
 * Turns every DB PlayerSkillLevel row into a model giving, per skill and level, an amount and the
 * currency type and amount needed to upgrade.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class PlayerSkillLevelDao
    {

 
        /// <summary>
        /// Six fields are copied one by one, with the skill linked only by PlayerSkillId.
        /// </summary>
        private static PlayerSkillLevel Map(QUARENEX.Models.DB.PlayerSkillLevel record)
        {
            return new PlayerSkillLevel()
            {
                PlayerSkillLevelId = record.PlayerSkillLevelId,
                PlayerSkillId = record.PlayerSkillId,
                Level = record.Level,
                Amount = record.Amount,
                UpgradeCurrencyType = record.UpgradeCurrencyType,
                UpgradeCurrencyAmount = record.UpgradeCurrencyAmount
            };
        }


        /// <summary>
        /// ToList executes the query at call time, and the select is deferred, so an empty table
        /// yields an empty sequence and each pass creates new objects.
        /// </summary>
        public static IEnumerable<PlayerSkillLevel> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.PlayerSkillLevel>().ToList() select Map(record));
        }



    }
}
