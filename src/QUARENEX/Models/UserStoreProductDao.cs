/*
 * Maps store-product purchase counts between the Business and DB types and persists them through
 * IDataAccessObjectExtensionMethods. DB objects are cached by StoreProductId. GetAll must run
 * before Save so that Map can hand back the loaded instance, while Create adds cache entries and
 * Remove drops them.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserStoreProductDao
    {
        private static Dictionary<int, DB.UserStoreProduct> _dbObjectDictionary = new Dictionary<int, DB.UserStoreProduct>();

        private static DB.UserStoreProduct Map(Business.UserStoreProduct record)
        {
            // An uncached StoreProductId yields a new DB object that Save leaves out of the cache.
            var dbObject = _dbObjectDictionary.ContainsKey(record.StoreProductId) ? _dbObjectDictionary[record.StoreProductId] : new DB.UserStoreProduct();
            dbObject.StoreProductId = record.StoreProductId;
            dbObject.PurchaseCount = record.PurchaseCount;
            return dbObject;
        }

        private static Business.UserStoreProduct Map(DB.UserStoreProduct record)
        {
            return new Business.UserStoreProduct
            {
                StoreProductId = record.StoreProductId,
                PurchaseCount = record.PurchaseCount
            };
        }

        public static IEnumerable<Business.UserStoreProduct> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStoreProduct>().ToList();
            // Rebuilding with ToDictionary throws on duplicate StoreProductId values.
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.StoreProductId);
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserStoreProduct record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            // Add throws if this StoreProductId is already cached, and by then Create has already
            // been called.
            _dbObjectDictionary.Add(dbObject.StoreProductId, dbObject);
            record.StoreProductId = dbObject.StoreProductId;
        }

        public static void Save(this Business.UserStoreProduct record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserStoreProduct record)
        {
            IDataAccessObjectExtensionMethods.Remove(Map(record));
            // Dictionary.Remove ignores a missing key.
            _dbObjectDictionary.Remove(record.StoreProductId);
        }
    }
}
