/*
 * Persists customization spot rows, each giving a CustomizationType, a CustomizationId and a
 * RemainPetWaitTime for one UserCustomizationSpotId. Rows are cached in a static dictionary under
 * that id: GetAll rebuilds it from the full table, Create adds to it and Remove deletes from it.
 * Each business-to-row mapping starts from the cached row when there is one.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserCustomizationSpotDao {
        //Map from Business object to Db object
        private static System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserCustomizationSpot> _dbObjectDictionary = new System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserCustomizationSpot>();
        private static QUARENEX.Models.DB.UserCustomizationSpot Map(QUARENEX.Business.UserCustomizationSpot @record) {
            // Example: after GetAll loads spot ids 1, 2 and 3, mapping a record with id 2 and
            // CustomizationId 9 sets CustomizationId 9 on the loaded row for 2.
            var dbObject = _dbObjectDictionary.ContainsKey(@record.UserCustomizationSpotId) ? _dbObjectDictionary[@record.UserCustomizationSpotId] : new QUARENEX.Models.DB.UserCustomizationSpot();
            dbObject.UserCustomizationSpotId = @record.UserCustomizationSpotId;
            dbObject.CustomizationType = @record.CustomizationType;
            dbObject.CustomizationId = @record.CustomizationId;
            dbObject.RemainPetWaitTime = @record.RemainPetWaitTime;
            return dbObject;
        }
        private static QUARENEX.Business.UserCustomizationSpot Map(QUARENEX.Models.DB.UserCustomizationSpot @record) {
            return new QUARENEX.Business.UserCustomizationSpot() {UserCustomizationSpotId = @record.UserCustomizationSpotId, CustomizationType = @record.CustomizationType, CustomizationId = @record.CustomizationId, RemainPetWaitTime = @record.RemainPetWaitTime};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserCustomizationSpot> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserCustomizationSpot>().ToList();
                _dbObjectDictionary = (from x in dbObjectList select x).ToDictionary(x => x.UserCustomizationSpotId);
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserCustomizationSpot @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            // The key is the id on the row after the data layer's Create call, and the next line
            // copies that same id back to the business record.
            _dbObjectDictionary.Add(dbObject.UserCustomizationSpotId, dbObject);
            @record.UserCustomizationSpotId = dbObject.UserCustomizationSpotId;
        }
        
        public static void Save(this QUARENEX.Business.UserCustomizationSpot @record) {
            // The cache is read but not changed here.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserCustomizationSpot @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
            // Has no effect on the cache if the id was not there.
            _dbObjectDictionary.Remove(@record.UserCustomizationSpotId);
        }
    }
}
