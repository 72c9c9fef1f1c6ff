/*
 * Loads, creates, saves and removes starter-pack records, mapping Business objects to DB rows for
 * IDataAccessObjectExtensionMethods. DB objects are cached by UserStarterPackId: GetAll rebuilds
 * the cache from the table, Create adds the new row and Remove drops it. Map reuses a cached
 * instance, so saves update the loaded object.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserStarterPackDao
    {
        private static Dictionary<int, DB.UserStarterPack> _dbObjectDictionary = new Dictionary<int, DB.UserStarterPack>();

        private static DB.UserStarterPack Map(Business.UserStarterPack record)
        {
            // Without a prior GetAll or Create for this key, each call builds a fresh DB object
            // that stays uncached.
            var dbObject = _dbObjectDictionary.ContainsKey(record.UserStarterPackId) ? _dbObjectDictionary[record.UserStarterPackId] : new DB.UserStarterPack();
            dbObject.UserStarterPackId = record.UserStarterPackId;
            dbObject.StarterPackConfigId = record.StarterPackConfigId;
            dbObject.ActionType = record.ActionType;
            dbObject.ActionRemainTime = record.ActionRemainTime;
            dbObject.Purchased = record.Purchased;
            dbObject.AutoPopupShown = record.AutoPopupShown;
            return dbObject;
        }

        private static Business.UserStarterPack Map(DB.UserStarterPack record)
        {
            return new Business.UserStarterPack
            {
                UserStarterPackId = record.UserStarterPackId,
                StarterPackConfigId = record.StarterPackConfigId,
                ActionType = record.ActionType,
                ActionRemainTime = record.ActionRemainTime,
                Purchased = record.Purchased,
                AutoPopupShown = record.AutoPopupShown
            };
        }

        public static IEnumerable<Business.UserStarterPack> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStarterPack>().ToList();
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.UserStarterPackId);
            // Select is deferred: every enumeration of the result maps the rows again into new
            // Business objects.
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserStarterPack record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            _dbObjectDictionary.Add(dbObject.UserStarterPackId, dbObject);
            // Copies the key from the DB object back after Create, keeping the record in step with
            // the cache entry just added.
            record.UserStarterPackId = dbObject.UserStarterPackId;
        }

        public static void Save(this Business.UserStarterPack record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserStarterPack record)
        {
            // Dictionary.Remove returns false without throwing when the key was never cached.
            IDataAccessObjectExtensionMethods.Remove(Map(record));
            _dbObjectDictionary.Remove(record.UserStarterPackId);
        }
    }
}
