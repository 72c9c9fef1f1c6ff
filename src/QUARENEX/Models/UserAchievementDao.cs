/*
 * Keeps achievement rows and their business copies in step through a static cache of row objects
 * keyed by AchievementId. GetAll loads the whole table and rebuilds the cache. Create, Save and
 * Remove then map a business object back onto the cached row with the same id, so the data layer
 * gets the row instance loaded earlier. Ids not yet cached get a fresh row.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserAchievementDao {
        //Map from Business object to Db object
        private static System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserAchievement> _dbObjectDictionary = new System.Collections.Generic.Dictionary<int, QUARENEX.Models.DB.UserAchievement>();
        private static QUARENEX.Models.DB.UserAchievement Map(QUARENEX.Business.UserAchievement @record) {
            // Example: after GetAll loads ids 3 and 5, a record with id 5 overwrites the fields of
            // that cached row, while a record with id 7 yields a new, uncached one.
            var dbObject = _dbObjectDictionary.ContainsKey(@record.AchievementId) ? _dbObjectDictionary[@record.AchievementId] : new QUARENEX.Models.DB.UserAchievement();
            dbObject.AchievementId = @record.AchievementId;
            dbObject.AchievementType = @record.AchievementType;
            dbObject.Level = @record.Level;
            dbObject.Amount = @record.Amount;
            dbObject.SocialAchievementSubmitted = @record.SocialAchievementSubmitted;
            return dbObject;
        }
        private static QUARENEX.Business.UserAchievement Map(QUARENEX.Models.DB.UserAchievement @record) {
            return new QUARENEX.Business.UserAchievement() {AchievementId = @record.AchievementId, AchievementType = @record.AchievementType, Level = @record.Level, Amount = @record.Amount, SocialAchievementSubmitted = @record.SocialAchievementSubmitted};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserAchievement> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserAchievement>().ToList();
                // ToDictionary throws if two rows share an AchievementId.
                _dbObjectDictionary = (from x in dbObjectList select x).ToDictionary(x => x.AchievementId);
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserAchievement @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            // The id is read after the data layer's Create call, so the value left on the row is
            // what gets cached and copied back; Add throws if that id is already cached.
            _dbObjectDictionary.Add(dbObject.AchievementId, dbObject);
            @record.AchievementId = dbObject.AchievementId;
        }
        
        public static void Save(this QUARENEX.Business.UserAchievement @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserAchievement @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
            _dbObjectDictionary.Remove(@record.AchievementId);
        }
    }
}
