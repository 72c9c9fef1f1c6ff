/*
 * Maps event challenge recipe rows to business objects and back; each row carries a seat, slot,
 * event quest, recipe, tool type and tag. Rows are cached by UserEventChallengeRecipeId in a
 * static dictionary that GetAll rebuilds from the whole table, so updates from Save and Remove
 * land on the row instances read earlier. Create registers each new row in the cache under the id
 * it has after the data layer's Create call.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserEventChallengeRecipeDao {
        //Map from Business object to Db object
        private static System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserEventChallengeRecipe> _dbObjectDictionary = new System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserEventChallengeRecipe>();
        private static QUARENEX.Models.DB.UserEventChallengeRecipe Map(QUARENEX.Business.UserEventChallengeRecipe @record) {
            // Only UserEventChallengeRecipeId selects the cached row; Seat and Slot play no part,
            // so two records sharing a Seat and Slot but with different ids map to separate rows.
            var dbObject = _dbObjectDictionary.ContainsKey(@record.UserEventChallengeRecipeId) ? _dbObjectDictionary[@record.UserEventChallengeRecipeId] : new QUARENEX.Models.DB.UserEventChallengeRecipe();
            dbObject.UserEventChallengeRecipeId = @record.UserEventChallengeRecipeId;
            dbObject.Seat = @record.Seat;
            dbObject.Slot = @record.Slot;
            dbObject.EventQuestId = @record.EventQuestId;
            dbObject.RecipeId = @record.RecipeId;
            dbObject.ToolType = @record.ToolType;
            dbObject.TagId = @record.TagId;
            dbObject.Shiny = @record.Shiny;
            dbObject.Completed = @record.Completed;
            dbObject.ShowHintRemainTime = @record.ShowHintRemainTime;
            return dbObject;
        }
        private static QUARENEX.Business.UserEventChallengeRecipe Map(QUARENEX.Models.DB.UserEventChallengeRecipe @record) {
            return new QUARENEX.Business.UserEventChallengeRecipe() {UserEventChallengeRecipeId = @record.UserEventChallengeRecipeId, Seat = @record.Seat, Slot = @record.Slot, EventQuestId = @record.EventQuestId, RecipeId = @record.RecipeId, ToolType = @record.ToolType, TagId = @record.TagId, Shiny = @record.Shiny, Completed = @record.Completed, ShowHintRemainTime = @record.ShowHintRemainTime};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserEventChallengeRecipe> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserEventChallengeRecipe>().ToList();
                // Throws if two rows share a UserEventChallengeRecipeId; otherwise the old cache
                // is discarded and replaced.
                _dbObjectDictionary = (from x in dbObjectList select x).ToDictionary(x => x.UserEventChallengeRecipeId);
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserEventChallengeRecipe @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            _dbObjectDictionary.Add(dbObject.UserEventChallengeRecipeId, dbObject);
            // The business record takes the id from the row, so later Save and Remove calls on it
            // find the cached row.
            @record.UserEventChallengeRecipeId = dbObject.UserEventChallengeRecipeId;
        }
        
        public static void Save(this QUARENEX.Business.UserEventChallengeRecipe @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserEventChallengeRecipe @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
            // Dictionary.Remove does nothing for an id that was never cached.
            _dbObjectDictionary.Remove(@record.UserEventChallengeRecipeId);
        }
    }
}
