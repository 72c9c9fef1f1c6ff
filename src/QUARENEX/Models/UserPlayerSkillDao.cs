/*
 * Converts player skill records between business objects and database rows, caching rows in a
 * static dictionary keyed by PlayerSkillId. GetAll rebuilds the cache from the table. The Create,
 * Save and Remove extensions route a business record through that cache to the row's own
 * persistence methods.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserPlayerSkillDao
    {
        private static Dictionary<int, UserPlayerSkill> _dbObjectDictionary = new Dictionary<int, UserPlayerSkill>();

        static UserPlayerSkill Map(Business.UserPlayerSkill record)
        {
            // A known PlayerSkillId reuses the cached row, so Save updates that instance. An
            // unknown id yields a new row that is not yet in the cache.
            UserPlayerSkill dbObject = (_dbObjectDictionary.ContainsKey(record.PlayerSkillId)) ? _dbObjectDictionary[record.PlayerSkillId] : new UserPlayerSkill ();
            dbObject.PlayerSkillId = record.PlayerSkillId;
            dbObject.Level = record.Level;
            dbObject.IsNew = record.IsNew;
            return dbObject;
        }

        static Business.UserPlayerSkill Map(UserPlayerSkill record)
        {
            return new Business.UserPlayerSkill
            {
                PlayerSkillId = record.PlayerSkillId,
                Level = record.Level,
                IsNew = record.IsNew,
            };
        }

        public static IEnumerable<Business.UserPlayerSkill> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserPlayerSkill>().ToList();
            _dbObjectDictionary = records.ToDictionary(x => x.PlayerSkillId, x => x);
            // Returned lazily, so each enumeration maps the rows again into new business objects.
            return records.Select(Map);
        }


        public static void Create(this Business.UserPlayerSkill record) {
            var dbObject = Map(record);
            dbObject.Create();
            // Add throws ArgumentException when the PlayerSkillId is already cached.
            _dbObjectDictionary.Add(dbObject.PlayerSkillId, dbObject);
            record.PlayerSkillId = dbObject.PlayerSkillId;
        }
        
        public static void Save(this Business.UserPlayerSkill record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserPlayerSkill record) {
            Map(record).Remove();
            _dbObjectDictionary.Remove(record.PlayerSkillId);
        }
    }    
}
