/*
 * Maps every DB Npc row to a model holding an NPC id and its unlock diner level.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using Common.Logging;
using UnityEngine;
using QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class NpcDao
    {

 
        /// <summary>
        /// Copies the two fields the row carries.
        /// </summary>
        private static Npc Map(QUARENEX.Models.DB.Npc record)
        {
            return new Npc()
            {
                NpcId = record.NpcId,
                UnlockDinerLevel = record.UnlockDinerLevel
            };
        }


        /// <summary>
        /// ToList loads the whole table per call, and Map runs lazily, once per element on each
        /// enumeration.
        /// </summary>
        public static IEnumerable<Npc> GetAll()
        {
            return (from record in IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.Npc>().ToList() select Map(record));
        }



    }
}
