/*
 * Reads all buff rows into memory through the shared connection and copies each row's four columns
 * into a new business Buff when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class BuffDao
    {
        public static IEnumerable<Buff> GetAll()
        {
            var buffs = IDataAccessObjectExtensionMethods.Connection.Table<DB.Buff>().ToList();
            return buffs.Select(Map);
        }

        private static Buff Map(DB.Buff record)
        {
            return new Business.Buff
            {
                BuffId = record.BuffId,
                BuffType = record.BuffType,
                Icon = record.Icon,
                BigIcon = record.BigIcon
            };
        }
    }
}
