/*
 * Converts event reward records between business objects and database rows, caching rows in a
 * static dictionary keyed by EventId. GetAll reloads every row and rebuilds the cache. The Create,
 * Save and Remove extensions map a business record onto its cached or new row, then call that
 * row's persistence method.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserEventRecordDao
    {
        private static Dictionary<int, UserEventRecord> _dbObjectDictionary = new Dictionary<int, UserEventRecord>();

        static UserEventRecord Map(Business.UserEventRecord record)
        {
            // A cached EventId reuses and overwrites that row. An unknown one gets a new row,
            // which is not cached until Create adds it.
            UserEventRecord dbObject = (_dbObjectDictionary.ContainsKey(record.EventId)) ? _dbObjectDictionary[record.EventId] : new UserEventRecord ();
            dbObject.EventId = record.EventId;
            dbObject.EventRewardLevel = record.EventRewardLevel;
            return dbObject;
        }

        static Business.UserEventRecord Map(UserEventRecord record)
        {
            return new Business.UserEventRecord
            {
                EventId = record.EventId,
                EventRewardLevel = record.EventRewardLevel,
            };
        }

        public static IEnumerable<Business.UserEventRecord> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserEventRecord>().ToList();
            // ToDictionary throws ArgumentException if two rows share an EventId.
            _dbObjectDictionary = records.ToDictionary(x => x.EventId, x => x);
            return records.Select(Map);
        }


        public static void Create(this Business.UserEventRecord record) {
            var dbObject = Map(record);
            dbObject.Create();
            // Add throws if this key is already cached, for example when Create is called for an
            // EventId that GetAll loaded.
            _dbObjectDictionary.Add(dbObject.EventId, dbObject);
            record.EventId = dbObject.EventId;
        }
        
        public static void Save(this Business.UserEventRecord record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserEventRecord record) {
            Map(record).Remove();
            _dbObjectDictionary.Remove(record.EventId);
        }
    }    
}
