/*
 * Converts ingredient records between business objects and database rows, caching rows in a static
 * dictionary keyed by IngredientId. Save and Remove work on the row instance that GetAll or Create
 * produced. For ingredients not loaded by a prior GetAll, Map builds a new, uncached row instead.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserIngredientDao
    {
        private static Dictionary<int, UserIngredient> _dbObjectDictionary = new Dictionary<int, UserIngredient>();

        static UserIngredient Map(Business.UserIngredient record)
        {
            // Overwrites all four fields on a reused row, so a business record with Quantity 3
            // replaces whatever quantity the cached row held.
            UserIngredient dbObject = (_dbObjectDictionary.ContainsKey(record.IngredientId)) ? _dbObjectDictionary[record.IngredientId] : new UserIngredient ();
            dbObject.IngredientId = record.IngredientId;
            dbObject.Quantity = record.Quantity;
            dbObject.IsNew = record.IsNew;
            dbObject.PatternDiscovered = record.PatternDiscovered;
            return dbObject;
        }

        static Business.UserIngredient Map(UserIngredient record)
        {
            return new Business.UserIngredient
            {
                IngredientId = record.IngredientId,
                Quantity = record.Quantity,
                IsNew = record.IsNew,
                PatternDiscovered = record.PatternDiscovered,
            };
        }

        public static IEnumerable<Business.UserIngredient> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserIngredient>().ToList();
            // Throws ArgumentException on duplicate IngredientId rows, and the previous cache
            // stays in place because the assignment never happens.
            _dbObjectDictionary = records.ToDictionary(x => x.IngredientId, x => x);
            return records.Select(Map);
        }


        public static void Create(this Business.UserIngredient record) {
            var dbObject = Map(record);
            dbObject.Create();
            _dbObjectDictionary.Add(dbObject.IngredientId, dbObject);
            record.IngredientId = dbObject.IngredientId;
        }
        
        public static void Save(this Business.UserIngredient record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserIngredient record) {
            Map(record).Remove();
            // Drops the cache entry only after the row's Remove returns. If Remove throws, the
            // entry stays.
            _dbObjectDictionary.Remove(record.IngredientId);
        }
    }    
}
