/*
 * Mirrors user buff rows as business objects, caching each loaded or created row by BuffId in a
 * static dictionary. Writes reuse the cached row for the record's BuffId. A Save or Remove made
 * before GetAll or Create has seen that id works on a fresh row instead.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserBuffDao {
        //Map from Business object to Db object
        private static System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserBuff> _dbObjectDictionary = new System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserBuff>();
        private static QUARENEX.Models.DB.UserBuff Map(QUARENEX.Business.UserBuff @record) {
            var dbObject = _dbObjectDictionary.ContainsKey(@record.BuffId) ? _dbObjectDictionary[@record.BuffId] : new QUARENEX.Models.DB.UserBuff();
            dbObject.BuffId = @record.BuffId;
            dbObject.BuffAmount = @record.BuffAmount;
            dbObject.RemainTime = @record.RemainTime;
            return dbObject;
        }
        private static QUARENEX.Business.UserBuff Map(QUARENEX.Models.DB.UserBuff @record) {
            return new QUARENEX.Business.UserBuff() {BuffId = @record.BuffId, BuffAmount = @record.BuffAmount, RemainTime = @record.RemainTime};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserBuff> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserBuff>().ToList();
                // Replaces the whole cache, so rows loaded earlier are dropped; a duplicate BuffId
                // makes ToDictionary throw.
                _dbObjectDictionary = (from x in dbObjectList select x).ToDictionary(x => x.BuffId);
                // The result is lazy: enumerating it twice builds two sets of business objects.
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserBuff @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            _dbObjectDictionary.Add(dbObject.BuffId, dbObject);
            @record.BuffId = dbObject.BuffId;
        }
        
        public static void Save(this QUARENEX.Business.UserBuff @record) {
            // Only the mapped row is saved; the cache is not updated here, so an uncached BuffId
            // stays uncached.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserBuff @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
            _dbObjectDictionary.Remove(@record.BuffId);
        }
    }
}
