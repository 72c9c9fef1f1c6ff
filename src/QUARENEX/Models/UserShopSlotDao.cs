/*
 * Converts shop-slot records between the Business and DB types and persists them through
 * IDataAccessObjectExtensionMethods, caching DB objects by UserShopSlotId. GetAll fills the cache,
 * so later Save and Remove calls pass the loaded instance, updated in place, to the data layer.
 * Create and Remove keep the cache in step with the table.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class UserShopSlotDao
    {
        private static Dictionary<int, DB.UserShopSlot> _dbObjectDictionary = new Dictionary<int, DB.UserShopSlot>();

        private static DB.UserShopSlot Map(Business.UserShopSlot record)
        {
            // A cached key reuses its loaded instance and overwrites every field; an uncached key
            // gets a new object that is not added to the cache.
            var dbObject = _dbObjectDictionary.ContainsKey(record.UserShopSlotId) ? _dbObjectDictionary[record.UserShopSlotId] : new DB.UserShopSlot();
            dbObject.UserShopSlotId = record.UserShopSlotId;
            dbObject.Slot = record.Slot;
            dbObject.IsUnlocked = record.IsUnlocked;
            dbObject.ShopBuyConfigId = record.ShopBuyConfigId;
            dbObject.Purchased = record.Purchased;
            dbObject.PriceModifier = record.PriceModifier;
            return dbObject;
        }

        private static Business.UserShopSlot Map(DB.UserShopSlot record)
        {
            return new Business.UserShopSlot
            {
                UserShopSlotId = record.UserShopSlotId,
                Slot = record.Slot,
                IsUnlocked = record.IsUnlocked,
                ShopBuyConfigId = record.ShopBuyConfigId,
                Purchased = record.Purchased,
                PriceModifier = record.PriceModifier
            };
        }

        public static IEnumerable<Business.UserShopSlot> GetAll()
        {
            var dbObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserShopSlot>().ToList();
            // ToDictionary throws if two rows share a UserShopSlotId; the previous cache is
            // discarded.
            _dbObjectDictionary = dbObjects.ToDictionary(x => x.UserShopSlotId);
            return dbObjects.Select(x => Map(x));
        }

        public static void Create(this Business.UserShopSlot record)
        {
            var dbObject = Map(record);
            IDataAccessObjectExtensionMethods.Create(dbObject);
            // Add throws on a key that is already cached, and by then the data layer's Create has
            // already run.
            _dbObjectDictionary.Add(dbObject.UserShopSlotId, dbObject);
            record.UserShopSlotId = dbObject.UserShopSlotId;
        }

        public static void Save(this Business.UserShopSlot record)
        {
            IDataAccessObjectExtensionMethods.Save(Map(record));
        }

        public static void Remove(this Business.UserShopSlot record)
        {
            IDataAccessObjectExtensionMethods.Remove(Map(record));
            _dbObjectDictionary.Remove(record.UserShopSlotId);
        }
    }
}
