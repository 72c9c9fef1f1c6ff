/*
 * Tracks how often each trigger event fired, converting between the Business and DB types and
 * persisting through IDataAccessObjectExtensionMethods. DB objects are cached by TriggerEventId:
 * GetAll replaces the cache, Create adds the new row and Remove drops it. Map reuses cached
 * instances, so Save updates the loaded object.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserTriggerEventDao
    {
        private static Dictionary<int, DB.UserTriggerEvent> _dbObjectDictionary = new Dictionary<int, DB.UserTriggerEvent>();

        private static DB.UserTriggerEvent Map(Business.UserTriggerEvent record)
        {
            // Example: after GetAll has loaded TriggerEventId 3, mapping a record with id 3 and
            // TriggerCount 5 sets 5 on that loaded instance.
            var dbObject = _dbObjectDictionary.ContainsKey(record.TriggerEventId) ? _dbObjectDictionary[record.TriggerEventId] : new DB.UserTriggerEvent();
            dbObject.TriggerEventId = record.TriggerEventId;
            dbObject.TriggerCount = record.TriggerCount;
            return dbObject;
        }

        private static Business.UserTriggerEvent Map(DB.UserTriggerEvent record)
        {
            return new Business.UserTriggerEvent
            {
                TriggerEventId = record.TriggerEventId,
                TriggerCount = record.TriggerCount
            };
        }

        public static IEnumerable<Business.UserTriggerEvent> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTriggerEvent>().ToList();
            // ToDictionary throws on duplicate TriggerEventId values.
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.TriggerEventId);
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserTriggerEvent record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            // Add throws if this TriggerEventId is already cached.
            _dbObjectDictionary.Add(dbObject.TriggerEventId, dbObject);
            record.TriggerEventId = dbObject.TriggerEventId;
        }

        public static void Save(this Business.UserTriggerEvent record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserTriggerEvent record)
        {
            IDataAccessObjectExtensionMethods.Remove(Map(record));
            // Has no effect on the cache if the id was not cached.
            _dbObjectDictionary.Remove(record.TriggerEventId);
        }
    }
}
