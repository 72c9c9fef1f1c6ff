/*
 * Tracks chef challenge recipe rows as business objects, using Slot as the key of a static row
 * cache. GetAll fills the cache from the full table, Create adds each newly created row under its
 * Slot, and Remove drops it, so the cache follows the writes made through this class. Save and
 * Remove map onto the cached row when the Slot is known.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserChefChallengeRecipeDao {
        //Map from Business object to Db object
        private static System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserChefChallengeRecipe> _dbObjectDictionary = new System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserChefChallengeRecipe>();
        private static QUARENEX.Models.DB.UserChefChallengeRecipe Map(QUARENEX.Business.UserChefChallengeRecipe @record) {
            // Two records with the same Slot map onto one row object, and the later call's fields
            // overwrite the earlier one's.
            var dbObject = _dbObjectDictionary.ContainsKey(@record.Slot) ? _dbObjectDictionary[@record.Slot] : new QUARENEX.Models.DB.UserChefChallengeRecipe();
            dbObject.Slot = @record.Slot;
            dbObject.RecipeId = @record.RecipeId;
            dbObject.Shiny = @record.Shiny;
            dbObject.Completed = @record.Completed;
            dbObject.ShowHintRemainTime = @record.ShowHintRemainTime;
            return dbObject;
        }
        private static QUARENEX.Business.UserChefChallengeRecipe Map(QUARENEX.Models.DB.UserChefChallengeRecipe @record) {
            return new QUARENEX.Business.UserChefChallengeRecipe() {Slot = @record.Slot, RecipeId = @record.RecipeId, Shiny = @record.Shiny, Completed = @record.Completed, ShowHintRemainTime = @record.ShowHintRemainTime};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserChefChallengeRecipe> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserChefChallengeRecipe>().ToList();
                _dbObjectDictionary = (from x in dbObjectList select x).ToDictionary(x => x.Slot);
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserChefChallengeRecipe @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            // Adding after the data layer's Create lets the cache hold the Slot as it stands on
            // the row at that point; a Slot already in the cache makes Add throw.
            _dbObjectDictionary.Add(dbObject.Slot, dbObject);
            @record.Slot = dbObject.Slot;
        }
        
        public static void Save(this QUARENEX.Business.UserChefChallengeRecipe @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserChefChallengeRecipe @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
            // The row is removed in storage before its cache entry, and removing a Slot that is
            // not cached does nothing.
            _dbObjectDictionary.Remove(@record.Slot);
        }
    }
}
