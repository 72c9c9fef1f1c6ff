/*
 * Loads and writes user customization rows, which hold CustomizationId, IsUnlocked and IsNew. A
 * static dictionary keyed by CustomizationId keeps the row objects from GetAll and Create, so
 * later Save and Remove calls hand those same instances to the data layer.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserCustomizationDao {
        //Map from Business object to Db object
        private static System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserCustomization> _dbObjectDictionary = new System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserCustomization>();
        private static QUARENEX.Models.DB.UserCustomization Map(QUARENEX.Business.UserCustomization @record) {
            // A record whose CustomizationId was never loaded or created here maps onto a new row
            // object that is not added to the cache.
            var dbObject = _dbObjectDictionary.ContainsKey(@record.CustomizationId) ? _dbObjectDictionary[@record.CustomizationId] : new QUARENEX.Models.DB.UserCustomization();
            dbObject.CustomizationId = @record.CustomizationId;
            dbObject.IsUnlocked = @record.IsUnlocked;
            dbObject.IsNew = @record.IsNew;
            return dbObject;
        }
        private static QUARENEX.Business.UserCustomization Map(QUARENEX.Models.DB.UserCustomization @record) {
            return new QUARENEX.Business.UserCustomization() {CustomizationId = @record.CustomizationId, IsUnlocked = @record.IsUnlocked, IsNew = @record.IsNew};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserCustomization> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserCustomization>().ToList();
                _dbObjectDictionary = (from x in dbObjectList select x).ToDictionary(x => x.CustomizationId);
                // Mapping is deferred until the result is enumerated, and it uses the list already
                // loaded rather than a new query.
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserCustomization @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            // Dictionary.Add throws if the row's CustomizationId is already a key, for example
            // when Create is called for a record that GetAll already loaded.
            _dbObjectDictionary.Add(dbObject.CustomizationId, dbObject);
            @record.CustomizationId = dbObject.CustomizationId;
        }
        
        public static void Save(this QUARENEX.Business.UserCustomization @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserCustomization @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
            _dbObjectDictionary.Remove(@record.CustomizationId);
        }
    }
}
