/*
 * Manages the player's customization items, the slot that each customization type occupies, and
 * the state tied to a timed server event: event records, seats, quest sequences, challenge recipes
 * and rewards. Each table and user row set is loaded from its DAO into a cached list on first
 * access, and later lookups scan that list with FirstOrDefault. New user rows are created through
 * the DAO and appended to the same cached list, so later lookups find them. UpdateServerEvent asks
 * ServerEventService for the active event and records whether local data covers it; once the buy
 * window opens it hands off to OnServerEventUpdated, which resets event progress when the event
 * changes and re-arms event packs. Unlocking a customization spends currency, equips the item,
 * recomputes bonus-driven values and refreshes collection achievements.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Melsatra;
using Melsatra.EventService;
using QUARENEX.Models;
using QUARENEX.Business;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        #region user customization

        /// <summary>
        /// Unlocks a customization and applies its effects. Unless freeUnlock is true, it charges
        /// UnlockCurrencyAmount in the currency named by UnlockType; any other unlock type charges
        /// nothing. It then marks the item seen and unlocked, saves it, equips it in its type's
        /// spot, recomputes values that depend on its bonus, and updates achievement counts.
        /// </summary>
        public void UnlockUserCustomization(UserCustomization userCustomization, bool freeUnlock = false)
        {
            if (!freeUnlock)
            {
                switch (userCustomization.Customization.UnlockType)
                {
                    case RewardType.Coin:
                        SpendCurrency(RewardType.Coin, userCustomization.Customization.UnlockCurrencyAmount);
                        break;
                    case RewardType.Gem:
                        SpendCurrency(RewardType.Gem, userCustomization.Customization.UnlockCurrencyAmount);
                        break;
                    case RewardType.Cash:
                        SpendCurrency(RewardType.Cash, userCustomization.Customization.UnlockCurrencyAmount);
                        break;
                }
            }
            // Clearing IsNew here means HasNewCustomization stops flagging the item as soon as it
            // is unlocked.
            userCustomization.IsNew = false;
            userCustomization.IsUnlocked = true;
            UserCustomizationDao.Save(userCustomization);
            // Unlocking also equips the item, replacing whatever sat in that customization type's
            // spot.
            AssignUserCustomization(userCustomization);
            // Bonus totals are summed by GetCustomizationBonus over unlocked items, so values
            // cached on the gacha row or UserData must be recomputed after the new unlock is
            // saved. These values are read from the shop gacha row found with event id 0.
            switch(userCustomization.Customization.BonusType)
            {
                case BonusType.BonusEnergy:
                    var userShopGacha = GetUserShopGachaByEventId(0);
                    userShopGacha.MaxEnergy = GetShopGachaMaxEnergy(userShopGacha);
                    break;
                case BonusType.ReduceEnergyRecoverTime:
                    userShopGacha = GetUserShopGachaByEventId(0);
                    userShopGacha.EnergyRefreshRemainTime = GetShopGachaEnergyRefreshTime(userShopGacha.ShopGachaId);
                    break;
                case BonusType.PassiveGem:
                    UserData.PassiveGem = GetTotalPassiveGem();
                    break;            
            }
            // 累積獲得 Lv.X Character 或 Decoration 達到 X 個
            switch (userCustomization.Customization.CustomizationType) {
                case CustomizationType.PlayerHead:
                case CustomizationType.PlayerBody:
                case CustomizationType.PlayerHat:
                    UpdateAchievementAmount (AchievementType.PlayerCustomization, GetOwnedPlayerCustomizationCount ());
                    break;
                default:
                    switch (userCustomization.Customization.Theme) {
                        case "Holiday":
                            UpdateAchievementAmount (AchievementType.DecorationHoliday, GetOwnedDecorationCount (userCustomization.Customization.Theme));
                            break;
                        case "France":
                            UpdateAchievementAmount (AchievementType.DecorationFrance, GetOwnedDecorationCount (userCustomization.Customization.Theme));
                            break;
                        case "Italy":
                            UpdateAchievementAmount (AchievementType.DecorationItaly, GetOwnedDecorationCount (userCustomization.Customization.Theme));
                            break;
                        case "America":
                            UpdateAchievementAmount (AchievementType.DecorationAmerica, GetOwnedDecorationCount (userCustomization.Customization.Theme));
                            break;
                        case "Chinese":
                            UpdateAchievementAmount (AchievementType.DecorationChinese, GetOwnedDecorationCount (userCustomization.Customization.Theme));
                            break;
                        case "Japan":
                            UpdateAchievementAmount (AchievementType.DecorationJapan, GetOwnedDecorationCount (userCustomization.Customization.Theme));
                            break;
                        case "UK":
                            UpdateAchievementAmount (AchievementType.DecorationUK, GetOwnedDecorationCount (userCustomization.Customization.Theme));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The default empty string checks every customization; any other value limits the check to
        /// that type. An item counts as new only while IsNew is set and the diner level has reached
        /// its UnlockDinerLevel, so items the player cannot reach yet never raise the badge.
        /// </summary>
        public bool HasNewCustomization(string customizationType = "")
        {
            if (customizationType == string.Empty)
                return UserCustomizationDict.Values.Any(x => x.IsNew && x.Customization.UnlockDinerLevel <= UserData.DinerLevel);

            return UserCustomizationDict.Values.Where(x => x.Customization.CustomizationType == customizationType).Any(x => x.IsNew && x.Customization.UnlockDinerLevel <= UserData.DinerLevel);
        }

        /// <summary>
        /// Uses the same level condition as HasNewCustomization, so an item above the player's
        /// level keeps its new flag until it becomes visible. Saves only when the flag actually
        /// changes.
        /// </summary>
        public void ReadUserCustomization(UserCustomization userCustomization)
        {
            if (userCustomization.IsNew && userCustomization.Customization.UnlockDinerLevel <= UserData.DinerLevel)
            {
                userCustomization.IsNew = false;
                UserCustomizationDao.Save(userCustomization);
            }
        }

        #endregion

        #region user customization spot

        /// <summary>
        /// Rows created by InitUserCustomizationSpot are added to this same cached list.
        /// </summary>
        [Preload]
        public List<UserCustomizationSpot> UserCustomizationSpotList
        {
            get
            {
                if (_UserCustomizationSpotList == null)
                    _UserCustomizationSpotList = UserCustomizationSpotDao.GetAll().ToList();
                return _UserCustomizationSpotList;
            }
        }

        /// <summary>
        /// Returns null when no spot exists yet for the type.
        /// </summary>
        public UserCustomizationSpot GetUserCustomizationSpot(string customizationType)
        {
            return UserCustomizationSpotList.FirstOrDefault(x => x.CustomizationType == customizationType);
        }

        /// <summary>
        /// Ensures each distinct customization type in CustomizationDict has a spot row. A default
        /// item is preferred. If the type has none, the first item of the type is read only for its
        /// Default flag, so the new spot starts empty with id 0. Example: a type with A (not
        /// default) and B (default) starts on B; a type with no default starts at 0. Existing spots
        /// keep their stored id.
        /// </summary>
        public void InitUserCustomizationSpot()
        {
            foreach (var customizationType in CustomizationDict.Values.Select(x => x.CustomizationType).Distinct())
            {
                var customization = CustomizationDict.Values.FirstOrDefault(x => x.CustomizationType == customizationType && x.Default);
                if (customization == null)
                    customization = CustomizationDict.Values.First(x => x.CustomizationType == customizationType);

                var userCustomizationSpot = GetUserCustomizationSpot(customizationType);
                if (userCustomizationSpot == null)
                {
                    userCustomizationSpot = new UserCustomizationSpot
                    {
                        CustomizationId = customization.Default ? customization.CustomizationId : 0,
                        CustomizationType = customizationType,
                        RemainPetWaitTime = 0,                      
                    };
                    UserCustomizationSpotDao.Create(userCustomizationSpot);
                    UserCustomizationSpotList.Add(userCustomizationSpot);
                }
                // Runs for new and existing spots alike, because the linked Customization object
                // is resolved from the stored id and is not kept with the row.
                userCustomizationSpot.Customization = GetCustomization(userCustomizationSpot.CustomizationId);
            }
        }

        /// <summary>
        /// Places the item in the spot of its customization type and saves the spot. Equipping a
        /// kitchen pet also restarts the pet wait timer.
        /// </summary>
        public void AssignUserCustomization(UserCustomization userCustomization)
        {
            var userCustomizationSpot = GetUserCustomizationSpot(userCustomization.Customization.CustomizationType);
            if (userCustomization != null)
            {
                userCustomizationSpot.Customization = userCustomization.Customization;
                userCustomizationSpot.CustomizationId = userCustomization.CustomizationId;

                // ResetPetWaitTime reads the spot's Customization, so the spot must be updated
                // first, as the lines above do.
                if (userCustomizationSpot.CustomizationType == CustomizationType.KitchenPet)
                {
                    ResetPetWaitTime();
                }
            }
            else
            {
                userCustomizationSpot.Customization = null;
                userCustomizationSpot.CustomizationId = 0;
            }
            UserCustomizationSpotDao.Save(userCustomizationSpot);
        }

        /// <summary>
        /// True once any kitchen pet is unlocked, whether or not it is equipped.
        /// </summary>
        public bool HasUnlockedPet()
        {
            return UserCustomizationDict.Values.Any(x => x.Customization.CustomizationType == CustomizationType.KitchenPet && x.IsUnlocked == true);
        }

        /// <summary>
        /// Cached after the first lookup. AssignUserCustomization changes this same spot object, so
        /// the cached reference sees its updates.
        /// </summary>
        public UserCustomizationSpot PetCustomizationSpot
        {
            get
            {
                if (_PetCustomizationSpot == null)
                    _PetCustomizationSpot = GetUserCustomizationSpot(CustomizationType.KitchenPet);
                return _PetCustomizationSpot;
            }
        }

        /// <summary>
        /// Restarts the countdown at the full PetWaitTime of the pet now in the spot.
        /// </summary>
        public void ResetPetWaitTime()
        {
            PetCustomizationSpot.RemainPetWaitTime = PetCustomizationSpot.Customization.PetWaitTime;
            UserCustomizationSpotDao.Save(PetCustomizationSpot);
        }

        /// <summary>
        /// Holds as soon as any unlocked item carries this bonus, equipped or not.
        /// </summary>
        public bool HasDoubleVideoEventReward()
        {
            return UserCustomizationDict.Values.Any(x => x.Customization.BonusType == BonusType.DoubleVideoEventReward && x.IsUnlocked == true);
        }

        /// <summary>
        /// Like HasDoubleVideoEventReward, ownership of any unlocked item with the bonus is enough.
        /// </summary>
        public bool HasDoubleShopGachaBonus()
        {
            return UserCustomizationDict.Values.Any(x => x.Customization.BonusType == BonusType.DoubleShopGachaBonus && x.IsUnlocked == true);
        }

        /// <summary>
        /// Sums BonusAmount over every unlocked customization with the given bonus type. The listed
        /// global types ignore bonusReferenceId. Any other type must also match the reference id,
        /// so the default 0 only matches items whose BonusReferenceId is 0. Example: two unlocked
        /// ServeCoin items worth 0.1 and 0.05 give 0.15.
        /// </summary>
        public float GetCustomizationBonus(string bonusType, int bonusReferenceId = 0)
        {
            switch(bonusType)
            {
                case BonusType.FVBuff:
                case BonusType.ServeCoin:
                case BonusType.BonusEnergy:
                case BonusType.ReduceEnergyRecoverTime:
                case BonusType.BonusEventPoint:
                case BonusType.PassiveGem:
                    return UserCustomizationDict.Values.Where(x => x.IsUnlocked == true && x.Customization.BonusType == bonusType).Sum(x => x.Customization.BonusAmount);
            }

            return UserCustomizationDict.Values.Where(x => x.IsUnlocked == true && x.Customization.BonusType == bonusType && x.Customization.BonusReferenceId == bonusReferenceId).Sum(x => x.Customization.BonusAmount);
        }

        /// <summary>
        /// Set inside the UpdateServerEvent callback, so it stays false until a response arrives
        /// with complete local data.
        /// </summary>
        public bool HasServerEventInfo()
        {
            return _hasServerEventInfo;
        }

        #endregion

        #region server event

        /// <summary>
        /// Resolved from SC on first use and reused afterwards.
        /// </summary>
        public ServerEventService ServerEventService
        {
            get
            {
                if (_ServerEventService == null)
                {
                    _ServerEventService = SC.Resolve<ServerEventService>();
                }
                return _ServerEventService;
            }
        }

        /// <summary>
        /// Asynchronous: the lambda runs when ServerEventService answers. The event counts as
        /// usable only if the local tables hold recipes, a recipe pool, a tag pool and rewards for
        /// its id. OnServerEventUpdated runs only once server time reaches StartBuyTime; before
        /// that, only WhatsNewEventId is updated.
        /// </summary>
        public void UpdateServerEvent()
        {     
            ServerEventService.GetActiveEventInfo(eventInfoList =>
            {
                var serverEventInfo = ServerEventService.ActiveEventInfo;
                if (serverEventInfo != null)
                {
                    UserData.WhatsNewEventId = serverEventInfo.EventId;
                    _hasServerEventInfo = RecipeDict.Values.Any(x => x.EventId == serverEventInfo.EventId)
                        && EventRecipePoolList.Any(x => x.EventId == serverEventInfo.EventId)
                        && EventTagPoolList.Any(x => x.EventId == serverEventInfo.EventId)
                        && EventRewardList.Any(x => x.EventId == serverEventInfo.EventId);

                    if (EventService.Instance.GetNowServerTime() >= serverEventInfo.StartBuyTime)
                        OnServerEventUpdated (serverEventInfo);
                }
            }, true);
        }

        /// <summary>
        /// Switches the user to the given event. ServerEvent is set before the seat and quest
        /// updates because those read its FestivalType. When an unlocked event differs from the one
        /// the packs belong to, it saves the old event's progress, resets event state, reloads the
        /// reward level for the new event and re-arms the event packs linked to the starter pack.
        /// </summary>
        public void OnServerEventUpdated(ServerEventInfo serverEventInfo)
        {
            UserData.ServerEventId = serverEventInfo.EventId;
            UserData.ServerEvent = GetServerEvent(UserData.ServerEventId);

            // The next reward is the level after the current one; it is null when no such level
            // exists.
            UserData.NextEventReward = GetEventReward(UserData.ServerEventId, UserData.CurrentEventRewardLevel + 1);

            CheckUpdateAllEventSeat();
            UpdateHasCompletedEventQuest();

            if (HasServerEvent() && UserData.EventPackEventId != UserData.ServerEventId)
            {
                if (UserData.EventPackEventId > 0)
                {
                    // A positive EventPackEventId marks an earlier event, so its reward level is
                    // written to that event's record before the reset clears it.
                    CheckUpdateUserEventRecord(UserData.EventPackEventId, UserData.CurrentEventRewardLevel);
                    DoResetEvent();
                }
                else if (UserEventSeatList.Any(x => x.EventId != UserData.ServerEventId && x.EventSeat.UnlockDinerLevel <= UserData.DinerLevel))
                {
                    // With no earlier pack event, a reset still runs when any seat the player has
                    // reached carries another event's id.
                    DoResetEvent();
                }

                //Reset UserData.CurrentEventRewardLevel
                UserData.CurrentEventRewardLevel = GetUserEventRewardLevel(UserData.ServerEventId);
                // GetUserEventRewardLevel may create a record for an unseen event, which also
                // triggers a reset. The resulting level is persisted here.
                UserDataDao.Save(UserData);
                UserData.NextEventReward = GetEventReward(UserData.ServerEventId, UserData.CurrentEventRewardLevel + 1);

                // Packs are not re-armed while the starter pack is still active.
                if (UserStarterPack.ActionType == StarterPackActionType.Active)
                {
                    return;
                }

                var starterPackConfig = GetStarterPackConfig(UserStarterPack.StarterPackConfigId);
                if (starterPackConfig == null)
                {
                    return;
                }

                var eventPackConfigList = GetEventPackConfigList(UserData.ServerEventId, UserStarterPack.StarterPackConfigId);
                if (eventPackConfigList.Count == 0)
                {
                    return;
                }

                // Non-consumable products open the timed pack window, with BundleDuration as the
                // remaining time and the pack bound to this event. Consumable products get
                // PurchaseCount reset to 0 so they can be bought again during the new event.
                foreach (var eventPackConfig in eventPackConfigList)
                {
                    var storeProduct = GetStoreProduct(eventPackConfig.StoreProductId);
                    if (!storeProduct.IsConsumable)
                    {
                        UserData.EventPackRemainTime = storeProduct.BundleDuration;
                        UserData.EventPackEventId = UserData.ServerEventId;
                        UserDataDao.Save(UserData);                   
                    }
                    else
                    {
                        var userStoreProduct = GetUserStoreProduct(eventPackConfig.StoreProductId);
                        userStoreProduct.PurchaseCount = 0;
                        UserStoreProductDao.Save(userStoreProduct);
                    }
                }
            }
            else if (UserData.EventPackEventId > 0)
            {
                UserData.EventPackEventId = UserData.EventPackEventId;
            }
        }

        /// <summary>
        /// Requires both a loaded event and a diner level at or above EventUnlockDinerLevel from
        /// the general config.
        /// </summary>
        public bool HasServerEvent()
        {
            return UserData.ServerEvent != null && UserData.DinerLevel >= (int)GetGeneralConfig(GeneralConfigText.EventUnlockDinerLevel);
        }

        /// <summary>
        /// The pack shows only if event data is complete, a pack event is set, time remains, and at
        /// least one product in the pack configuration has not been bought yet.
        /// </summary>
        public bool CanShowEventPack()
        {
            var eventPackConfigList = GetEventPackConfigList(UserData.EventPackEventId, UserStarterPack.StarterPackConfigId);
            return _hasServerEventInfo && UserData.EventPackEventId > 0 && UserData.EventPackRemainTime > 0 && eventPackConfigList.Any(x => GetUserStoreProduct(x.StoreProductId).PurchaseCount == 0);
        }

        #endregion

        #region user event record

        /// <summary>
        /// Records added by GetUserEventRewardLevel and CheckUpdateUserEventRecord go into this
        /// cached list.
        /// </summary>
        [Preload]
        public List<UserEventRecord> UserEventRecordList
        {
            get
            {
                if (_UserEventRecordList == null)
                    _UserEventRecordList = UserEventRecordDao.GetAll().ToList();
                return _UserEventRecordList;
            }
        }

        public UserEventRecord GetUserEventRecord(int eventId)
        {
            return UserEventRecordList.FirstOrDefault(x => x.EventId == eventId);
        }

        /// <summary>
        /// Returns the stored reward level. On the first call for an event it derives a starting
        /// level from rewards the player already owns. It reads the first reward of each level's
        /// group and keeps the level of the last one, in list order, whose customization or tool is
        /// unlocked. Example: rewards at levels 1 to 3 with only the level-2 item unlocked give 2.
        /// It then creates the record.
        /// </summary>
        public int GetUserEventRewardLevel(int eventId)
        {
            var userEventRecord = GetUserEventRecord(eventId);
            if (userEventRecord == null)
            {
                var eventRewardLevel = 0;
                foreach (var eventReward in EventRewardList.Where(x => x.EventId == eventId))
                {
                    var reward = GetRewardList(eventReward.RewardGroup).First();
                    if (reward.RewardType == RewardType.Customization && GetUserCustomization(reward.RewardReferenceId).IsUnlocked)
                    {
                        eventRewardLevel = eventReward.Level;
                    }
                    else if (reward.RewardType == RewardType.Tool && GetUserTool(reward.RewardReferenceId).IsUnlocked)
                    {
                        eventRewardLevel = eventReward.Level;
                    }
                }
                if (eventRewardLevel > 0)
                {  
                    Debug.Log("update event reward level by customization/tool");
                }

                userEventRecord = new UserEventRecord()
                {
                    EventId = eventId,
                    EventRewardLevel = eventRewardLevel
                };
                UserEventRecordDao.Create(userEventRecord);
                UserEventRecordList.Add(userEventRecord);
                // A reset runs every time a record is created here, including when
                // OnServerEventUpdated calls this for a new event.
                DoResetEvent();
            }
            return userEventRecord.EventRewardLevel;
        }

        /// <summary>
        /// Calls with a zero event id or zero level are ignored. Otherwise the method creates the
        /// record or raises its stored level, and never lowers it. Example: with 5 stored, a call
        /// with 3 only logs a warning, while a call with 7 saves 7.
        /// </summary>
        public void CheckUpdateUserEventRecord(int eventId, int eventRewardLevel)
        {
            if (eventId == 0 || eventRewardLevel == 0)
            {
                return;
            }

            var userEventRecord = GetUserEventRecord(eventId);
            if (userEventRecord == null)
            {
                userEventRecord = new UserEventRecord()
                {
                    EventId = eventId,
                    EventRewardLevel = eventRewardLevel
                };
                UserEventRecordDao.Create(userEventRecord);
                UserEventRecordList.Add(userEventRecord);
            }
            else if (userEventRecord.EventRewardLevel > eventRewardLevel)
            {
                Debug.LogWarning("wrong event reward level updated: event = " + eventId + ", event reward level = " + eventRewardLevel);
            }
            else
            {
                userEventRecord.EventRewardLevel = eventRewardLevel;
                UserEventRecordDao.Save(userEventRecord);
            }
        }

        #endregion

        #region server event        

        /// <summary>
        /// OnServerEventUpdated reads events from this list through GetServerEvent, which returns
        /// null for an unknown id.
        /// </summary>
        [Preload]
        public List<ServerEvent> ServerEventList
        {
            get
            {
                if (_ServerEventList == null)
                    _ServerEventList = ServerEventDao.GetAll().ToList();
                return _ServerEventList;
            }
        }

        public ServerEvent GetServerEvent(int eventId)
        {
            return ServerEventList.FirstOrDefault(x => x.EventId == eventId);
        }

        #endregion

        #region event seat

        /// <summary>
        /// Seat definitions, looked up by seat number.
        /// </summary>
        [Preload]
        public List<EventSeat> EventSeatList
        {
            get
            {
                if (_EventSeatList == null)
                    _EventSeatList = EventSeatDao.GetAll().ToList();
                return _EventSeatList;
            }
        }

        public EventSeat GetEventSeat(int seat)
        {
            return EventSeatList.FirstOrDefault(x => x.Seat == seat);
        }


        #endregion

        #region user event seat

        /// <summary>
        /// On first load, each row is linked to its seat definition and quest object, because those
        /// links are not stored with the row.
        /// </summary>
        [Preload]
        public List<UserEventSeat> UserEventSeatList
        {
            get
            {
                if (_UserEventSeatList == null)
                {
                    _UserEventSeatList = UserEventSeatDao.GetAll().ToList();
                    foreach (var userEventSeat in _UserEventSeatList)
                    {
                        userEventSeat.EventSeat = GetEventSeat(userEventSeat.Seat);
                        userEventSeat.EventQuest = GetEventQuest(userEventSeat.EventQuestId);
                    }
                }
                return _UserEventSeatList;
            }
        }

        public UserEventSeat GetUserEventSeat(int seat)
        {
            return UserEventSeatList.FirstOrDefault(x => x.Seat == seat);
        }

        /// <summary>
        /// Adds a row in cooldown with a zero timer for each defined seat that lacks one, and
        /// leaves existing rows untouched.
        /// </summary>
        public void InitUserEventSeat()
        {
            foreach (var eventSeat in EventSeatList)
            {
                var userEventSeat = GetUserEventSeat(eventSeat.Seat);
                if (userEventSeat == null)
                {
                    userEventSeat = new UserEventSeat()
                    {
                        Seat = eventSeat.Seat,
                        EventId = 0,
                        EventQuestId = 0,
                        GuestId = 0,
                        ActionType = UserEventSeatActionType.Cooldown,
                        RemainTime = 0,
                        Sequence = 0
                    };
                    UserEventSeatDao.Create(userEventSeat);
                    UserEventSeatList.Add(userEventSeat);
                    userEventSeat.EventSeat = eventSeat;
                    userEventSeat.EventQuest = null;
                }
            }

        }

        #endregion

        #region event sequence

        [Preload]
        public List<EventSequence> EventSequenceList
        {
            get
            {
                if (_EventSequenceList == null)
                    _EventSequenceList = EventSequenceDao.GetAll().ToList();
                return _EventSequenceList;
            }
        }

        /// <summary>
        /// Finds the sequence step for this seat, the current event's FestivalType and the seat's
        /// Sequence. If that step is missing, it falls back to step 1. It reads
        /// UserData.ServerEvent, so an event must already be loaded.
        /// </summary>
        public EventSequence GetEventSequence(UserEventSeat userEventSeat)
        {
            var eventSequence = EventSequenceList.FirstOrDefault(x => x.Seat == userEventSeat.Seat && x.FestivalType == UserData.ServerEvent.FestivalType && x.Sequence == userEventSeat.Sequence);
            if (eventSequence != null)
                return eventSequence;

            return EventSequenceList.FirstOrDefault(x => x.Seat == userEventSeat.Seat && x.FestivalType == UserData.ServerEvent.FestivalType && x.Sequence == 1);
        }

        #endregion

        #region event quest

        [Preload]
        public List<EventQuest> EventQuestList
        {
            get
            {
                if (_EventQuestList == null)
                    _EventQuestList = EventQuestDao.GetAll().ToList();
                return _EventQuestList;
            }
        }

        public EventQuest GetEventQuest(int eventQuestId)
        {
            return EventQuestList.FirstOrDefault(x => x.EventQuestId == eventQuestId);
        }

        /// <summary>
        /// Advances the seat's sequence. If that step does not exist, GetEventSequence returns step
        /// 1 or nothing, and the check then wraps the sequence back to 1. Example: with steps 1 to
        /// 3, a seat on step 3 moves to 4, finds no such step and restarts at 1. The seat is saved
        /// before a quest is chosen.
        /// </summary>
        public EventQuest GetNextEventQuest(UserEventSeat userEventSeat)
        {
            userEventSeat.Sequence++;

            var eventSequence = GetEventSequence(userEventSeat);
            if (eventSequence == null || eventSequence.Sequence != userEventSeat.Sequence)
            {
                userEventSeat.Sequence = 1;
                eventSequence = GetEventSequence(userEventSeat);
            }

            UserEventSeatDao.Save(userEventSeat);

            // Ordering by a random key shuffles the matching quests. The current quest is
            // excluded, so the same quest is not picked twice in a row. Returns null when nothing
            // matches the seat, festival, diner level and difficulty.
            return EventQuestList.Where(x =>
                                        x.Seat == userEventSeat.Seat
                                        && x != userEventSeat.EventQuest
                                        && x.FestivalType == UserData.ServerEvent.FestivalType
                                        && x.UnlockDinerLevel <= UserData.DinerLevel
                                        && x.Difficulty == eventSequence.Difficulty).OrderBy(x => SecureRandom.value).FirstOrDefault();
        }

        #endregion

        #region event challenge recipe

        [Preload]
        public List<EventChallengeRecipe> EventChallengeRecipeList
        {
            get
            {
                if (_EventChallengeRecipeList == null)
                    _EventChallengeRecipeList = EventChallengeRecipeDao.GetAll().ToList();
                return _EventChallengeRecipeList;
            }
        }

        /// <summary>
        /// Returns null when no definition exists for the quest and slot.
        /// </summary>
        public EventChallengeRecipe GetEventChallengeRecipe(int eventQuestId, int slot)
        {
            return EventChallengeRecipeList.FirstOrDefault(x => x.EventQuestId == eventQuestId && x.Slot == slot);
        }

        #endregion

        #region user event challenge recipe

        /// <summary>
        /// On first load, each row is linked to its challenge definition and recipe, which are not
        /// stored with the row.
        /// </summary>
        [Preload]
        public List<UserEventChallengeRecipe> UserEventChallengeRecipeList
        {
            get
            {
                if (_UserEventChallengeRecipeList == null)
                {
                    _UserEventChallengeRecipeList = UserEventChallengeRecipeDao.GetAll().ToList();
                    foreach (var userEventChallengeRecipe in _UserEventChallengeRecipeList)
                    {
                        userEventChallengeRecipe.EventChallengeRecipe = GetEventChallengeRecipe(userEventChallengeRecipe.EventQuestId, userEventChallengeRecipe.Slot);
                        userEventChallengeRecipe.Recipe = GetRecipe(userEventChallengeRecipe.RecipeId);
                    }
                }
                return _UserEventChallengeRecipeList;
            }
        }

        /// <summary>
        /// Creates any missing rows for seats 1 to 4 and slots 1 to 3, at most 12 rows in all. The
        /// GetUserEventChallengeRecipe call loads the cached list first, so the backing field is
        /// filled before rows are added to it.
        /// </summary>
        public void InitUserEventChallengeRecipe()
        {
            for (int seat = 1; seat <= 4; seat++)
            {
                for (int slot = 1; slot <= 3; slot++)
                {
                    var userEventChallengeRecipe = GetUserEventChallengeRecipe(seat, slot);
                    if (userEventChallengeRecipe == null)
                    {
                        userEventChallengeRecipe = new UserEventChallengeRecipe
                        {
                            Seat = seat,
                            Slot = slot,
                            EventQuestId = 0,
                            RecipeId = 0,
                            TagId = 0,
                        };
                        userEventChallengeRecipe.EventChallengeRecipe = null;
                        userEventChallengeRecipe.Recipe = null;
                        UserEventChallengeRecipeDao.Create(userEventChallengeRecipe);
                        _UserEventChallengeRecipeList.Add(userEventChallengeRecipe);
                    }
                }
            }
        }

        public UserEventChallengeRecipe GetUserEventChallengeRecipe(int seat, int slot)
        {
            return UserEventChallengeRecipeList.FirstOrDefault(x => x.Seat == seat && x.Slot == slot);
        }

        /// <summary>
        /// Returns a new list holding that seat's slot rows.
        /// </summary>
        public List<UserEventChallengeRecipe> GetUserEventChallengeRecipeList(int seat)
        {
            return UserEventChallengeRecipeList.Where(x => x.Seat == seat).ToList();
        }

        #endregion

        #region event reward

        /// <summary>
        /// UpdateServerEvent checks this list for rewards of the active event, and
        /// GetUserEventRewardLevel walks it.
        /// </summary>
        [Preload]
        public List<EventReward> EventRewardList
        {
            get
            {
                if (_EventRewardList == null)
                    _EventRewardList = EventRewardDao.GetAll().ToList();
                return _EventRewardList;
            }
        }

        /// <summary>
        /// Returns null when the event has no reward at that level, for example past its top level.
        /// </summary>
        public EventReward GetEventReward(int eventId, int level)
        {
            return EventRewardList.FirstOrDefault(x => x.EventId == eventId && x.Level == level);
        }

        #endregion

        #region event recipe pool

        /// <summary>
        /// UpdateServerEvent requires at least one pool entry for the active event before it treats
        /// event data as complete.
        /// </summary>
        [Preload]
        public List<EventRecipePool> EventRecipePoolList
        {
            get
            {
                if (_EventRecipePoolList == null)
                    _EventRecipePoolList = EventRecipePoolDao.GetAll().ToList();
                return _EventRecipePoolList;
            }
        }

        #endregion
    }
}
