/*
 * Reads all DB PlayerSkill rows and maps each to a model holding its icon, unlock diner level and
 * display order.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class PlayerSkillDao
    {

 
        /// <summary>
        /// Copies four fields across, and Order is not used to sort here.
        /// </summary>
        private static PlayerSkill Map(QUARENEX.Models.DB.PlayerSkill record)
        {
            return new PlayerSkill()
            {
                PlayerSkillId = record.PlayerSkillId,
                Icon = record.Icon,
                UnlockDinerLevel = record.UnlockDinerLevel,
                Order = record.Order
            };
        }


        /// <summary>
        /// Row order follows the table query, and each enumeration re-runs Map on the already
        /// loaded list.
        /// </summary>
        public static IEnumerable<PlayerSkill> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.PlayerSkill>().ToList() select Map(record));
        }



    }
}
