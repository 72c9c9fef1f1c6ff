/*
 * Stores per-tag match counts, converting Business records to DB rows for
 * IDataAccessObjectExtensionMethods and back. A TagId-keyed cache, rebuilt by GetAll and updated
 * by Create and Remove, lets Map overwrite the loaded DB instance in place rather than make a new
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserTagDao
    {
        private static Dictionary<int, DB.UserTag> _dbObjectDictionary = new Dictionary<int, DB.UserTag>();

        private static DB.UserTag Map(Business.UserTag record)
        {
            // The lookup and the copied key are the same TagId, so a cached hit keeps its key
            // unchanged.
            var dbObject = _dbObjectDictionary.ContainsKey(record.TagId) ? _dbObjectDictionary[record.TagId] : new DB.UserTag();
            dbObject.TagId = record.TagId;
            dbObject.MatchCount = record.MatchCount;
            return dbObject;
        }

        private static Business.UserTag Map(DB.UserTag record)
        {
            return new Business.UserTag
            {
                TagId = record.TagId,
                MatchCount = record.MatchCount
            };
        }

        public static IEnumerable<Business.UserTag> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTag>().ToList();
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.TagId);
            // The returned sequence is lazy and maps the rows afresh on each enumeration.
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserTag record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            // Dictionary.Add throws for a TagId that is already cached.
            _dbObjectDictionary.Add(dbObject.TagId, dbObject);
            record.TagId = dbObject.TagId;
        }

        public static void Save(this Business.UserTag record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserTag record)
        {
            IDataAccessObjectExtensionMethods.Remove(Map(record));
            _dbObjectDictionary.Remove(record.TagId);
        }
    }
}
