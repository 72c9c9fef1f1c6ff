/*
 * Persists each tool's unlock state, level and new flag through IDataAccessObjectExtensionMethods,
 * converting between the Business and DB types. DB objects are cached by ToolId: GetAll replaces
 * the cache, Create adds to it and Remove deletes from it. Map reuses a cached instance, so Save
 * writes the loaded object.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserToolDao
    {
        private static Dictionary<int, DB.UserTool> _dbObjectDictionary = new Dictionary<int, DB.UserTool>();

        private static DB.UserTool Map(Business.UserTool record)
        {
            // Overwrites every mapped field on the cached instance; an uncached ToolId gets a new
            // object that Save does not cache.
            var dbObject = _dbObjectDictionary.ContainsKey(record.ToolId) ? _dbObjectDictionary[record.ToolId] : new DB.UserTool();
            dbObject.ToolId = record.ToolId;
            dbObject.IsUnlocked = record.IsUnlocked;
            dbObject.Level = record.Level;
            dbObject.IsNew = record.IsNew;
            return dbObject;
        }

        private static Business.UserTool Map(DB.UserTool record)
        {
            return new Business.UserTool
            {
                ToolId = record.ToolId,
                IsUnlocked = record.IsUnlocked,
                Level = record.Level,
                IsNew = record.IsNew
            };
        }

        public static IEnumerable<Business.UserTool> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTool>().ToList();
            // Throws if two rows share a ToolId.
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.ToolId);
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserTool record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            _dbObjectDictionary.Add(dbObject.ToolId, dbObject);
            // Copies the key back from the DB object after Create.
            record.ToolId = dbObject.ToolId;
        }

        public static void Save(this Business.UserTool record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserTool record)
        {
            IDataAccessObjectExtensionMethods.Remove(Map(record));
            // Leaves the cache unchanged if this ToolId was never cached.
            _dbObjectDictionary.Remove(record.ToolId);
        }
    }
}
