/*
 * Converts shop gacha records between business objects and database rows, caching rows in a static
 * dictionary keyed by ShopGachaId. GetAll replaces the cache with the loaded rows. The Create,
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
    public static class UserShopGachaDao
    {
        private static Dictionary<int, UserShopGacha> _dbObjectDictionary = new Dictionary<int, UserShopGacha>();

        static UserShopGacha Map(Business.UserShopGacha record)
        {
            // For example, if ShopGachaId 2 is cached, mapping a record for id 2 writes its Energy
            // and EnergyRefreshRemainTime onto that same row.
            UserShopGacha dbObject = (_dbObjectDictionary.ContainsKey(record.ShopGachaId)) ? _dbObjectDictionary[record.ShopGachaId] : new UserShopGacha ();
            dbObject.ShopGachaId = record.ShopGachaId;
            dbObject.Energy = record.Energy;
            dbObject.EnergyRefreshRemainTime = record.EnergyRefreshRemainTime;
            return dbObject;
        }

        static Business.UserShopGacha Map(UserShopGacha record)
        {
            return new Business.UserShopGacha
            {
                ShopGachaId = record.ShopGachaId,
                Energy = record.Energy,
                EnergyRefreshRemainTime = record.EnergyRefreshRemainTime,
            };
        }

        public static IEnumerable<Business.UserShopGacha> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserShopGacha>().ToList();
            // Throws ArgumentException if two rows share a ShopGachaId.
            _dbObjectDictionary = records.ToDictionary(x => x.ShopGachaId, x => x);
            return records.Select(Map);
        }


        public static void Create(this Business.UserShopGacha record) {
            var dbObject = Map(record);
            dbObject.Create();
            _dbObjectDictionary.Add(dbObject.ShopGachaId, dbObject);
            record.ShopGachaId = dbObject.ShopGachaId;
        }
        
        public static void Save(this Business.UserShopGacha record) {
            // Only a row cached by GetAll or Create is reused here. Otherwise a new row is built
            // and passed to Save without entering the cache.
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserShopGacha record) {
            Map(record).Remove();
            _dbObjectDictionary.Remove(record.ShopGachaId);
        }
    }    
}
