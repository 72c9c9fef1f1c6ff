/*
 * Persists which tool sits in each tool spot, mapping Business records to DB rows for
 * IDataAccessObjectExtensionMethods and back. The cache is keyed by UserToolSpotId and filled by
 * GetAll. Because of it, later Save and Remove calls pass the loaded DB instance with its fields
 * overwritten instead of a fresh object.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserToolSpotDao
    {
        private static Dictionary<int, DB.UserToolSpot> _dbObjectDictionary = new Dictionary<int, DB.UserToolSpot>();

        private static DB.UserToolSpot Map(Business.UserToolSpot record)
        {
            // Only keys loaded by GetAll or added by Create hit the cache; any other key gets a
            // new, uncached object.
            var dbObject = _dbObjectDictionary.ContainsKey(record.UserToolSpotId) ? _dbObjectDictionary[record.UserToolSpotId] : new DB.UserToolSpot();
            dbObject.UserToolSpotId = record.UserToolSpotId;
            dbObject.ToolType = record.ToolType;
            dbObject.ToolId = record.ToolId;
            return dbObject;
        }

        private static Business.UserToolSpot Map(DB.UserToolSpot record)
        {
            return new Business.UserToolSpot
            {
                UserToolSpotId = record.UserToolSpotId,
                ToolType = record.ToolType,
                ToolId = record.ToolId
            };
        }

        public static IEnumerable<Business.UserToolSpot> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserToolSpot>().ToList();
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.UserToolSpotId);
            // Each enumeration of this deferred Select builds new Business objects.
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserToolSpot record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            // Add throws if UserToolSpotId is already cached, and this happens after the data
            // layer's Create call.
            _dbObjectDictionary.Add(dbObject.UserToolSpotId, dbObject);
            record.UserToolSpotId = dbObject.UserToolSpotId;
        }

        public static void Save(this Business.UserToolSpot record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserToolSpot record)
        {
            IDataAccessObjectExtensionMethods.Remove(Map(record));
            _dbObjectDictionary.Remove(record.UserToolSpotId);
        }
    }
}
