/*
 * Reads and writes the user data row, the single record of currencies, levels, timers and flags.
 * Unlike the other record classes, it caches one row object rather than a dictionary. GetAll sets
 * that object to the first loaded row, and the business-to-row Map writes the record's fields onto
 * it whatever the record's UserId. Create, Save and Remove all pass this shared object to the data
 * layer, so the values from the most recent mapping are what reach it.
 */
using System.Linq;

namespace QUARENEX.Models {
    public static class UserDataDao {
        //Map from Business object to Db object
        private static QUARENEX.Models.DB.UserData _dbObject = null;
        private static QUARENEX.Models.DB.UserData Map(QUARENEX.Business.UserData @record) {
            // Creating the object lazily gives a first Create on an empty table something to fill.
            // Example: GetAll on an empty table leaves the field null, and Create then builds the
            // row here.
            if (_dbObject == null) {
                _dbObject = new QUARENEX.Models.DB.UserData();
            }
            _dbObject.UserId = @record.UserId;
            _dbObject.Name = @record.Name;
            _dbObject.Gender = @record.Gender;
            _dbObject.UserCoin = @record.UserCoin;
            _dbObject.UserGem = @record.UserGem;
            _dbObject.UserCash = @record.UserCash;
            _dbObject.UserMagicPowder = @record.UserMagicPowder;
            _dbObject.ShopBuyRefreshRemainTime = @record.ShopBuyRefreshRemainTime;
            _dbObject.DinerLevel = @record.DinerLevel;
            _dbObject.InventoryLevel = @record.InventoryLevel;
            _dbObject.NextShinyRemainCount = @record.NextShinyRemainCount;
            _dbObject.NpcAppearRemainTime = @record.NpcAppearRemainTime;
            _dbObject.CurrentNpcId = @record.CurrentNpcId;
            _dbObject.CurrentTriggerEventId = @record.CurrentTriggerEventId;
            _dbObject.ChefChallengeBubbleShown = @record.ChefChallengeBubbleShown;
            _dbObject.VideoEventRecoverTime = @record.VideoEventRecoverTime;
            _dbObject.VideoRetryRecoverTime = @record.VideoRetryRecoverTime;
            _dbObject.UserEventPoint = @record.UserEventPoint;
            _dbObject.CurrentEventRewardLevel = @record.CurrentEventRewardLevel;
            _dbObject.EventPackEventId = @record.EventPackEventId;
            _dbObject.EventPackRemainTime = @record.EventPackRemainTime;
            _dbObject.PassiveGemRemainTime = @record.PassiveGemRemainTime;
            _dbObject.Inited = @record.Inited;
            _dbObject.LaunchTime = @record.LaunchTime;
            _dbObject.LaunchVersion = @record.LaunchVersion;
            _dbObject.GameTime = @record.GameTime;
            _dbObject.SignOutTime = @record.SignOutTime;
            _dbObject.ShowDinerLevelUp = @record.ShowDinerLevelUp;
            _dbObject.ShowShopRefreshed = @record.ShowShopRefreshed;
            return _dbObject;
        }
        private static QUARENEX.Business.UserData Map(QUARENEX.Models.DB.UserData @record) {
            return new QUARENEX.Business.UserData() {UserId = @record.UserId, Name = @record.Name, Gender = @record.Gender, UserCoin = @record.UserCoin, UserGem = @record.UserGem, UserCash = @record.UserCash, UserMagicPowder = @record.UserMagicPowder, ShopBuyRefreshRemainTime = @record.ShopBuyRefreshRemainTime, DinerLevel = @record.DinerLevel, InventoryLevel = @record.InventoryLevel, NextShinyRemainCount = @record.NextShinyRemainCount, NpcAppearRemainTime = @record.NpcAppearRemainTime, CurrentNpcId = @record.CurrentNpcId, CurrentTriggerEventId = @record.CurrentTriggerEventId, ChefChallengeBubbleShown = @record.ChefChallengeBubbleShown, VideoEventRecoverTime = @record.VideoEventRecoverTime, VideoRetryRecoverTime = @record.VideoRetryRecoverTime, UserEventPoint = @record.UserEventPoint, CurrentEventRewardLevel = @record.CurrentEventRewardLevel, EventPackEventId = @record.EventPackEventId, EventPackRemainTime = @record.EventPackRemainTime, PassiveGemRemainTime = @record.PassiveGemRemainTime, Inited = @record.Inited, LaunchTime = @record.LaunchTime, LaunchVersion = @record.LaunchVersion, GameTime = @record.GameTime, SignOutTime = @record.SignOutTime, ShowDinerLevelUp = @record.ShowDinerLevelUp, ShowShopRefreshed = @record.ShowShopRefreshed};
        }
        public static System.Collections.Generic.IEnumerable<QUARENEX.Business.UserData> GetAll() {
                var dbObjectList = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.UserData>().ToList();
                // FirstOrDefault keeps only the first row. Any further rows are still returned as
                // business objects, but later writes map onto the first row's object.
                _dbObject = (from x in dbObjectList select x).FirstOrDefault();
                return dbObjectList.Select(Map);
        }

        public static void Create(this QUARENEX.Business.UserData @record) {
            var dbObject = Map(@record);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(dbObject);
            // Map has already returned the cached object, so this keeps the field on the same
            // instance that the data layer's Create has just handled.
            _dbObject = dbObject;
            // The UserId left on the row after Create is copied back to the business record.
            @record.UserId = dbObject.UserId;
        }
        
        public static void Save(this QUARENEX.Business.UserData @record) {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(@record));
        }

        public static void Remove(this QUARENEX.Business.UserData @record) {
            // The cached object is kept after removal, so a later mapping refills that same
            // instance.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(@record));
        }
    }
}
