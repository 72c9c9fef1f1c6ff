/*
 * Persists the user-stats record through IDataAccessObjectExtensionMethods, holding one cached DB
 * object instead of a dictionary. GetAll caches the first row, or null when the table is empty,
 * yet still maps every row. Create, Save and Remove then go through that one instance, so every
 * mapped record shares it and it holds whichever record was mapped last.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserStatsDao
    {
        /// <summary>
        /// Set by GetAll and Create; Remove leaves it set.
        /// </summary>
        private static DB.UserStats _dbObject;

        private static DB.UserStats Map(Business.UserStats record)
        {
            // Built only when nothing is cached: GetAll has not run or found no row, and no Create
            // has run.
            if (_dbObject == null)
            {
                _dbObject = new DB.UserStats();
            }
            // UserStatsId is overwritten too, so mapping a record with another id points the same
            // cached instance at that id.
            _dbObject.UserStatsId = record.UserStatsId;
            _dbObject.UsedCheat = record.UsedCheat;
            _dbObject.WinFoodQuizCount = record.WinFoodQuizCount;
            _dbObject.UseMagicPowderCount = record.UseMagicPowderCount;
            _dbObject.CookCount = record.CookCount;
            _dbObject.ShinyCookCount = record.ShinyCookCount;
            _dbObject.LevelDishCount = record.LevelDishCount;
            _dbObject.FacebookButtonShown = record.FacebookButtonShown;
            _dbObject.FacebookShared = record.FacebookShared;
            _dbObject.CacheEventId = record.CacheEventId;
            _dbObject.CacheEventLevel = record.CacheEventLevel;
            _dbObject.CacheEventLevelStartTime = record.CacheEventLevelStartTime;
            _dbObject.FBInviteAcceptCount = record.FBInviteAcceptCount;
            _dbObject.FBInviteOverlayCount = record.FBInviteOverlayCount;
            return _dbObject;
        }

        private static Business.UserStats Map(DB.UserStats record)
        {
            return new Business.UserStats
            {
                UserStatsId = record.UserStatsId,
                UsedCheat = record.UsedCheat,
                WinFoodQuizCount = record.WinFoodQuizCount,
                UseMagicPowderCount = record.UseMagicPowderCount,
                CookCount = record.CookCount,
                ShinyCookCount = record.ShinyCookCount,
                LevelDishCount = record.LevelDishCount,
                FacebookButtonShown = record.FacebookButtonShown,
                FacebookShared = record.FacebookShared,
                CacheEventId = record.CacheEventId,
                CacheEventLevel = record.CacheEventLevel,
                CacheEventLevelStartTime = record.CacheEventLevelStartTime,
                FBInviteAcceptCount = record.FBInviteAcceptCount,
                FBInviteOverlayCount = record.FBInviteOverlayCount
            };
        }

        public static IEnumerable<Business.UserStats> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStats>().ToList();
            // FirstOrDefault gives null on an empty table, so the next Map builds a new instance.
            _dbObject = dbObjects.FirstOrDefault();
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserStats record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            _dbObject = dbObject;
            // Copies the id from the DB object back after Create so the caller's record holds it.
            record.UserStatsId = dbObject.UserStatsId;
        }

        public static void Save(this Business.UserStats record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserStats record)
        {
            // Removes through the shared instance after overwriting it with this record's fields.
            IDataAccessObjectExtensionMethods.Remove(Map(record));
        }
    }
}
