/*
 * Converts cook spot rows to business objects and back, holding loaded and created rows in a
 * static dictionary keyed by Spot. The business-to-row Map copies seven fields onto the cached row
 * for that Spot, or onto a new row when none is cached. That row is what Create, Save and Remove
 * pass to the data layer.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserCookSpotDao {
        //Map from Business object to Db object
        private static System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserCookSpot> _dbObjectDictionary = new System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserCookSpot>();
        private static QUARENEX.Models.DB.UserCookSpot Map(QUARENEX.Business.UserCookSpot @record) {
            // Example: with Spots 1 and 2 loaded, saving a record for Spot 2 updates the loaded
            // row in place, whereas Spot 4, before any GetAll or Create has seen it, is saved
            // through a fresh object.
            var dbObject = _dbObjectDictionary.ContainsKey(@record.Spot) ? _dbObjectDictionary[@record.Spot] : new QUARENEX.Models.DB.UserCookSpot();
            dbObject.Spot = @record.Spot;
            dbObject.ToolId = @record.ToolId;
            dbObject.Ingredient1Id = @record.Ingredient1Id;
            dbObject.Ingredient2Id = @record.Ingredient2Id;
            dbObject.WithMagicPowder = @record.WithMagicPowder;
            dbObject.ActionType = @record.ActionType;
            dbObject.RemainTime = @record.RemainTime;
            return dbObject;
        }
        private static QUARENEX.Business.UserCookSpot Map(QUARENEX.Models.DB.UserCookSpot @record) {
            return new QUARENEX.Business.UserCookSpot() {Spot = @record.Spot, ToolId = @record.ToolId, Ingredient1Id = @record.Ingredient1Id, Ingredient2Id = @record.Ingredient2Id, WithMagicPowder = @record.WithMagicPowder, ActionType = @record.ActionType, RemainTime = @record.RemainTime};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserCookSpot> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserCookSpot>().ToList();
                // Each call discards the old cache; ToDictionary throws on a repeated Spot.
                _dbObjectDictionary = (from x in dbObjectList select x).ToDictionary(x => x.Spot);
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserCookSpot @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            _dbObjectDictionary.Add(dbObject.Spot, dbObject);
            // Copies back whatever Spot the row holds after the data layer's Create.
            @record.Spot = dbObject.Spot;
        }
        
        public static void Save(this QUARENEX.Business.UserCookSpot @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserCookSpot @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
            _dbObjectDictionary.Remove(@record.Spot);
        }
    }
}
