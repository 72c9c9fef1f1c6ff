/*
 * Keeps the player's statistics, first-open flags, store purchases, starter-pack progression,
 * refunds and trigger-event choice in one shared service, with each kind of data held in a lazily
 * loaded cache over its DAO. Each cached property loads its table once, and later changes go both
 * to the cached object and to the DAO through Save or Create, so the cache and storage stay in
 * step. Starter packs move between "Active" and "Cooldown": a purchase or a timeout ends the
 * active pack, and UpdateNextStarterPack follows the config's yes or no link to the next pack.
 * TrackStats forwards statistics to TenjinService, filling templated event names from up to two
 * substrings. Most setters only Save; some also call CommitUnitOfWork and CommitDatabase right
 * away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QUARENEX.Business;
using QUARENEX.Models;
using UnityEngine;
using Melsatra;
using Melsatra.MailService;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        #region Tool

        public void UpgradePlayerSkill(UserPlayerSkill userPlayerSkill)
        {
            // The cost is read from NextPlayerSkillLevel while Level still holds its old value,
            // and is spent before the level goes up.
            SpendCurrency(userPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType, userPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount);
            UpdateUserPlayerSkill(userPlayerSkill, 1);
            userPlayerSkill.Level++;
            UserPlayerSkillDao.Save(userPlayerSkill);
        }

        #endregion Tool

        #region FirstOpen

        [Preload]
        public Dictionary<string, UserFirstOpen> UserFirstOpenDict
        {
            get
            {
                if (_UserFirstOpenDict == null)
                {
                    // ToDictionary throws if two stored rows share a StatsType, so each stats type
                    // may have at most one row.
                    _UserFirstOpenDict = UserFirstOpenDao.GetAll().ToDictionary(x => x.StatsType);
                }
                return _UserFirstOpenDict;
            }
        }

        public UserFirstOpen GetUserFirstOpen(string statsType)
        {
            // Returns null when the type has no row yet; InitUserFirstOpen creates the missing
            // rows.
            if (UserFirstOpenDict.ContainsKey(statsType))
            {
                return UserFirstOpenDict[statsType];
            }
            return null;
        }

        public void InitUserFirstOpen()
        {
            // Reads every public static field of StatsType and keeps only values containing
            // "firstopen", so adding such a constant there is enough to get a tracked row.
            // GetValue ignores its instance argument for static fields.
            FieldInfo[] fieldInfoArray = typeof(StatsType).GetFields(BindingFlags.Static | BindingFlags.Public);

            foreach (FieldInfo fieldInfo in fieldInfoArray)
            {
                string statsType = fieldInfo.GetValue(this).ToString();
                if (statsType.Contains("firstopen"))
                {
                    UserFirstOpen userFirstOpen = GetUserFirstOpen(statsType);
                    // Rows that already exist keep their Opened flag, so running this again does
                    // not reset anything.
                    if (userFirstOpen == null)
                    {
                        userFirstOpen = new UserFirstOpen()
                        {
                            StatsType = statsType,
                            Opened = false
                        };
                        UserFirstOpenDao.Create(userFirstOpen);
                        // Adding to the dictionary as well as the DAO keeps the cache matching
                        // storage without a reload.
                        UserFirstOpenDict.Add(statsType, userFirstOpen);
                    }
                }
            }
        }

        public void TrackFirstOpenStats(string statsType)
        {
            // When the project setting is off, nothing is marked or tracked, so the flag stays
            // false and the event can still fire later if the setting is turned on.
            if (!ProjectApplicationDetails.CurrentDetails.EnableFirstOpenStats)
            {
                return;
            }

            UserFirstOpen userFirstOpen = GetUserFirstOpen(statsType);
            // Fires at most once per stats type: after Opened is set, later calls do nothing.
            // Unknown types return null and are ignored.
            if (userFirstOpen != null && !userFirstOpen.Opened)
            {
                userFirstOpen.Opened = true;
                UserFirstOpenDao.Save(userFirstOpen);
                // The unit of work is committed before tracking, so the opened flag is stored
                // before the event goes out.
                CommitUnitOfWork();

                // The event value is the current diner level, for example "5" for a player at
                // diner level 5.
                TrackStats(statsType, UserData.DinerLevel.ToString());
            }
        }

        #endregion FirstOpen

        #region Stats

        [Preload]
        public UserStats UserStats
        {
            get
            {
                if (_UserStats == null)
                {
                    // Only the first row is used; the table is expected to hold one stats record
                    // per user.
                    _UserStats = UserStatsDao.GetAll().ToList().FirstOrDefault();
                    if (_UserStats == null)
                    {
                        // With no stored row, a zeroed record is created and persisted, so callers
                        // never get null from this property.
                        _UserStats = new UserStats()
                    {
                            UsedCheat = false,
                            WinFoodQuizCount = 0,
                            UseMagicPowderCount = 0,
                            CookCount = 0,
                            ShinyCookCount = 0,
                            LevelDishCount = 0,
                            FacebookButtonShown = false,
                            FacebookShared = false,
                            FBInviteOverlayCount = 0,
                            FBInviteAcceptCount = 0
                        };
                        UserStatsDao.Create(_UserStats);
                    }
                }
                return _UserStats;
            }
        }

        public void UpdateUsedCheat()
        {
            // A one-way flag: once it is set, later calls skip the Save.
            if (!UserStats.UsedCheat)
            {
                UserStats.UsedCheat = true;
                UserStatsDao.Save(UserStats);
            }
        }

        public void UpdateWinFoodQuizCount()
        {
            UserStats.WinFoodQuizCount++;
            UserStatsDao.Save(UserStats);
        }

        public void ResetLevelDishCount()
        {
            UserStats.LevelDishCount = 0;
            UserStatsDao.Save(UserStats);
        }

        public void AddLevelDishCount()
        {
            UserStats.LevelDishCount++;
            UserStatsDao.Save(UserStats);
        }

        /// <summary>
        /// Unlike the counters above, this flag and the share flag below are committed to the
        /// database as soon as they change.
        /// </summary>
        public void UpdateFacebookButtonShown()
        {
            if (!UserStats.FacebookButtonShown)
            {
                UserStats.FacebookButtonShown = true;
                UserStatsDao.Save(UserStats);
                CommitUnitOfWork();
                CommitDatabase();
            }
        }

        public void UpdateFacebookShared()
        {
            if (!UserStats.FacebookShared)
            {
                UserStats.FacebookShared = true;
                UserStatsDao.Save(UserStats);
                Debug.Log("FacebookShared: " + UserStats.FacebookShared);
                CommitUnitOfWork();
                CommitDatabase();
            }
        }

        public void CheckUpdateEventLevelStart(int eventId, int level)
        {
            // The start time is recorded only when the event or level differs from the cached
            // pair, so restarting the same level keeps the first start time and the start event is
            // not tracked again.
            if (UserStats.CacheEventId != eventId || UserStats.CacheEventLevel != level)
            {
                UserStats.CacheEventId = eventId;
                UserStats.CacheEventLevel = level;
                UserStats.CacheEventLevelStartTime = ServerEventService.GetCurrentServerTime();
                UserStatsDao.Save(UserStats);
                // Level is zero-padded to three digits: event 3, level 7 becomes
                // "event_level_start_3_007".
                TrackStats("event_level_start_{0}_{1}", string.Empty, eventId.ToString(), level.ToString("D3"));
            }
        }

        public void CheckUpdateEventLevelFinish(int eventId, int level)
        {
            // Tracks only if the finishing level matches the cached start. Playtime is current
            // server time minus the cached start, for example 1090 − 1000 gives value "90". The
            // cache is not cleared, so finishing the same level again reports time since the same
            // start.
            if (UserStats.CacheEventId == eventId && UserStats.CacheEventLevel == level)
            {
                long playTime = ServerEventService.GetCurrentServerTime() - UserStats.CacheEventLevelStartTime;
                TrackStats("event_level_finish_{0}_{1}", playTime.ToString(), eventId.ToString(), level.ToString("D3"));
            }
        }

        public void UpdateFBInviteAcceptCount(int count)
        {
            // Keeps the highest count seen: a lower or equal count is ignored, so the stored value
            // never goes down.
            if (UserStats.FBInviteAcceptCount < count)
            {
                UserStats.FBInviteAcceptCount = count;
                UserStatsDao.Save(UserStats);
            }
        }

        public void UpdateFBInviteOverlayCount(int count)
        {
            // Adds to the running total rather than replacing it, unlike the accept count above.
            UserStats.FBInviteOverlayCount += count;
            UserStatsDao.Save(UserStats);
        }

        public void TrackStats(string statsType, string value = "", string subString1 = "", string subString2 = "")
        {
            // The lock lets tracking calls from several threads reach TenjinService one at a time.
            lock (_statsLock)
            {
                // Types with one placeholder take subString1, types with two take subString1 and
                // subString2, and any other string is sent as-is. For example ("buy_tool_{0}", "",
                // "12") sends "buy_tool_12" with no value.
                switch (statsType)
                {
                    case "level_dishcount_{0}":
                    case "level_playtime_{0}":
                    case "level_coinamount_{0}":
                    case "cook_rush_{0}":
                    case "triggerevent_{0}":
                    case "buy_tool_{0}":
                    case "buy_booster_{0}":
                    case "buy_customization_{0}":
                    case "shopgacha_{0}":
                    case "shopgacha_gem_{0}":
                    case "shopgacha_video_{0}":
                    case "starterpack_open_{0}":
                    case "starterpack_close_{0}":
                    case "starterpack_purchaseattempt_{0}":
                    case "starterpack_purchasefail_{0}":
                    case "starterpack_purchasesuccess_{0}":
                    case "fbinvite_sumbit_{0}":
                    case "fbinvite_accept_{0}":
                    case "fbinvite_claim_{0}":
                        string key = string.Format(statsType, subString1);
                        // An empty value selects the TrackEvent overload without a value instead
                        // of sending an empty string.
                        if (value != string.Empty)
                        {
                            TenjinService.TrackEvent(key, value);
                        }
                        else
                        {
                            TenjinService.TrackEvent(key);
                        }
                        break;
                    case "event_level_start_{0}_{1}":
                    case "event_level_finish_{0}_{1}":
                    case "buy_playerskill_{0}_{1}":
                    case "tutorial_{0}_{1}":
                        // Reuses key, declared in the first case's scope, since the switch shares
                        // one scope across its sections.
                        key = string.Format(statsType, subString1, subString2);
                        if (value != string.Empty)
                        {
                            TenjinService.TrackEvent(key, value);
                        }
                        else
                        {
                            TenjinService.TrackEvent(key);
                        }
                        break;
                    default:
                        if (value != string.Empty)
                        {
                            TenjinService.TrackEvent(statsType, value);
                        }
                        else
                        {
                            TenjinService.TrackEvent(statsType);
                        }
                        break;
                }
            }
        }

        #endregion Stats

        #region Store

        [Preload]
        public List<StoreProduct> StoreProductList
        {
            get
            {
                // Loaded once and never reloaded, so later changes to the table are not seen until
                // the cache is cleared.
                if (_StoreProductList == null)
                {
                    _StoreProductList = StoreProductDao.GetAll().ToList();
                }
                return _StoreProductList;
            }
        }

        public StoreProduct GetStoreProduct(int storeProductId)
        {
            // Returns null when no product has this id; callers below use the result without
            // checking.
            return StoreProductList.FirstOrDefault(x => x.StoreProductId == storeProductId);
        }

        public StoreProduct GetStoreProductBySku(string sku)
        {
            return StoreProductList.FirstOrDefault(x => x.Sku == sku);
        }

        public List<StoreProduct> GetNotEnoughGemStoreProductList(string currencyType, int requireAmount)
        {
            List<StoreProduct> resultList = new List<StoreProduct>();
            bool hasAdd = false;
            // Only products whose StoreType is "Store" are considered, in the list's stored order.
            List<StoreProduct> storeProductList = StoreProductList.Where(x => x.StoreType == "Store").ToList();
            foreach (StoreProduct storeProduct in storeProductList)
            {
                // Only the first reward of each product's group is checked; First throws if a
                // group has no rewards.
                Reward reward = GetRewardList(storeProduct.RewardGroup).First();
                if (reward.RewardType == currencyType && reward.RewardAmount >= requireAmount)
                {
                    // Result holds the first qualifying product, plus the last "Store" product
                    // when it also qualifies. For example, with qualifying products B, C and E
                    // where E is last, the result is [B, E]; if only the last product qualifies,
                    // it appears once.
                    if (!hasAdd)
                    {
                        resultList.Add(storeProduct);
                        hasAdd = true;
                    }
                    else if (storeProduct == storeProductList.Last())
                    {
                        resultList.Add(storeProduct);
                    }
                }
            }
            return resultList;
        }

        [Preload]
        public List<UserStoreProduct> UserStoreProductList
        {
            get
            {
                if (_UserStoreProductList == null)
                {
                    _UserStoreProductList = UserStoreProductDao.GetAll().ToList();
                }
                return _UserStoreProductList;
            }
        }

        public UserStoreProduct GetUserStoreProduct(int storeProductId)
        {
            // Returns null for products without a row, which happens until InitUserStoreProduct
            // has run for them.
            return UserStoreProductList.FirstOrDefault(x => x.StoreProductId == storeProductId);
        }

        public void UpdatePurchaseCount(int storeProductId)
        {
            UserStoreProduct userStoreProduct = GetUserStoreProduct(storeProductId);
            // A product with no user row is not counted and does not affect the starter pack.
            if (userStoreProduct != null)
            {
                userStoreProduct.PurchaseCount++;
                UserStoreProductDao.Save(userStoreProduct);
                // Buying the product that the active starter pack offers also ends that pack: it
                // is detached, put into cooldown and marked purchased.
                if (UserStarterPack != null && UserStarterPack.StoreProduct != null && UserStarterPack.ActionType == "Active" && UserStarterPack.StoreProduct.StoreProductId == storeProductId)
                {
                    UserStarterPack.StoreProduct = null;
                    UserStarterPack.ActionRemainTime = 0;
                    UserStarterPack.ActionType = "Cooldown";
                    UserStarterPack.Purchased = true;
                    UserStarterPackDao.Save(UserStarterPack);
                }
            }
        }

        public void InitUserStoreProduct()
        {
            // Gives every store product a user row with zero purchases, and leaves existing rows
            // and their counts alone, so it can be run on each start.
            foreach (StoreProduct storeProduct in StoreProductList)
            {
                UserStoreProduct userStoreProduct = GetUserStoreProduct(storeProduct.StoreProductId);
                if (userStoreProduct == null)
                {
                    userStoreProduct = new UserStoreProduct()
                    {
                        StoreProductId = storeProduct.StoreProductId,
                        PurchaseCount = 0
                    };
                    UserStoreProductDao.Create(userStoreProduct);
                    UserStoreProductList.Add(userStoreProduct);
                }
            }
        }

        [Preload]
        public Dictionary<int, StarterPackConfig> StarterPackConfigDict
        {
            get
            {
                if (_StarterPackConfigDict == null)
                {
                    // ToDictionary throws if two configs share an id.
                    _StarterPackConfigDict = StarterPackConfigDao.GetAll().ToDictionary(x => x.StarterPackConfigId);
                }
                return _StarterPackConfigDict;
            }
        }

        public StarterPackConfig GetStarterPackConfig(int starterPackConfigId)
        {
            if (StarterPackConfigDict.ContainsKey(starterPackConfigId))
            {
                return StarterPackConfigDict[starterPackConfigId];
            }
            return null;
        }

        [Preload]
        public UserStarterPack UserStarterPack
        {
            get
            {
                if (_UserStarterPack == null)
                {
                    // Unlike UserStats, this can return null when no row exists;
                    // InitUserStarterPack creates the row.
                    _UserStarterPack = UserStarterPackDao.GetAll().ToList().FirstOrDefault();
                }
                return _UserStarterPack;
            }
        }

        public void InitUserStarterPack()
        {
            // Four cases: no row yet, a config id of 0 in cooldown, any other cooldown, and an
            // active pack.
            if (UserStarterPack == null)
            {
                // A new player starts on the first config in the dictionary's value order, active
                // for the product's full BundleDuration.
                StarterPackConfig starterPackConfig = StarterPackConfigDict.Values.First();
                StoreProduct storeProduct = GetStoreProduct(starterPackConfig.StoreProductId);
                _UserStarterPack = new UserStarterPack()
                {
                    StarterPackConfigId = starterPackConfig.StarterPackConfigId,
                    ActionType = "Active",
                    ActionRemainTime = storeProduct.BundleDuration,
                    Purchased = false,
                    AutoPopupShown = !starterPackConfig.AutoPopup
                };
                _UserStarterPack.StoreProduct = storeProduct;
                UserStarterPackDao.Create(_UserStarterPack);
            }
            else if (UserStarterPack.StarterPackConfigId == 0 && UserStarterPack.ActionType == "Cooldown")
            {
                // A cooldown row with config id 0 is given id 4 and saved without moving to a next
                // pack.
                UserStarterPack.StarterPackConfigId = 4;
                UserStarterPackDao.Save(UserStarterPack);
            }
            else if (UserStarterPack.ActionType == "Cooldown")
            {
                // Any other cooldown pack advances to its next config, which may make a new pack
                // active right away.
                UpdateNextStarterPack();
            }
            else
            {
                // Active pack: the StoreProduct link is set again from the config on each start.
                StarterPackConfig starterPackConfig = GetStarterPackConfig(_UserStarterPack.StarterPackConfigId);
                if (starterPackConfig != null)
                {
                    StoreProduct storeProduct = GetStoreProduct(starterPackConfig.StoreProductId);
                    UserStarterPack.StoreProduct = storeProduct;
                }
                else if (UserStarterPack.StarterPackConfigId == 0)
                {
                    // An active row with config id 0 is moved to config 1, then made active or put
                    // into cooldown depending on whether that product was already bought.
                    UserStarterPack.StarterPackConfigId = 1;
                    starterPackConfig = GetStarterPackConfig(UserStarterPack.StarterPackConfigId);
                    StoreProduct storeProduct = GetStoreProduct(starterPackConfig.StoreProductId);
                    // Assumes InitUserStoreProduct has already created a row for this product;
                    // otherwise this line throws.
                    if (GetUserStoreProduct(storeProduct.StoreProductId).PurchaseCount == 0)
                    {
                        UserStarterPack.Purchased = false;
                        UserStarterPack.AutoPopupShown = !starterPackConfig.AutoPopup;
                        UserStarterPack.ActionRemainTime = storeProduct.BundleDuration;
                        UserStarterPack.ActionType = "Active";
                        UserStarterPackDao.Save(UserStarterPack);
                        UserStarterPack.StoreProduct = storeProduct;
                    }
                    else
                    {
                        UserStarterPack.Purchased = true;
                        UserStarterPack.ActionRemainTime = 0;
                        UserStarterPack.ActionType = "Cooldown";
                        UserStarterPackDao.Save(UserStarterPack);
                    }
                    UserStarterPackDao.Save(UserStarterPack);
                }
            }
        }

        public void PurchaseUserStarterPack(StoreProduct storeProduct)
        {
            // The lock, shared with TimeoutUserStarterPack, keeps a purchase and a timeout from
            // changing the pack at the same time.
            lock (_starterPackLock)
            {
                UserStoreProduct userStoreProduct = GetUserStoreProduct(storeProduct.StoreProductId);
                // A product already bought once is not granted again, so a repeated purchase
                // callback gives no second reward.
                if (userStoreProduct.PurchaseCount > 0)
                {
                    return;
                }

                // UpdatePurchaseCount may already put the pack into cooldown; the lines after set
                // the same state again whether or not the active product matched.
                UpdatePurchaseCount(storeProduct.StoreProductId);
                EarnRewardGroup(storeProduct.RewardGroup, true);
                UserStarterPack.StoreProduct = null;
                UserStarterPack.Purchased = true;
                UserStarterPack.ActionRemainTime = 0;
                UserStarterPack.ActionType = "Cooldown";
                UserStarterPackDao.Save(UserStarterPack);
            }
        }

        public void TimeoutUserStarterPack(bool updateNextPack = false)
        {
            lock (_starterPackLock)
            {
                // Only an active pack is moved to cooldown and committed at once; a pack already
                // in cooldown is left as it is.
                if (UserStarterPack.ActionType == "Active")
                {
                    UserStarterPack.StoreProduct = null;
                    UserStarterPack.ActionRemainTime = 0;
                    UserStarterPack.ActionType = "Cooldown";
                    UserStarterPackDao.Save(UserStarterPack);
                    CommitUnitOfWork();
                    CommitDatabase();
                }

                // Advancing here means the next pack may become active as soon as the old one
                // times out.
                if (updateNextPack)
                {
                    UpdateNextStarterPack();
                }
            }
        }

        public void ReadUserStarterPack()
        {
            // Marks the auto popup as shown once; later calls do nothing.
            if (!UserStarterPack.AutoPopupShown)
            {
                UserStarterPack.AutoPopupShown = true;
                UserStarterPackDao.Save(UserStarterPack);
                CommitUnitOfWork();
            }
        }

        public void UpdateNextStarterPack()
        {
            // Does nothing when the current config id has no config, which leaves the pack
            // unchanged.
            var starterPackConfig = GetStarterPackConfig(UserStarterPack.StarterPackConfigId);
            if (starterPackConfig != null)
            {
                // The purchase counts as done if either the pack's flag or the product's purchase
                // count says so, and then the YesNext link is followed; otherwise NoNext.
                if (UserStarterPack.Purchased || GetUserStoreProduct(starterPackConfig.StoreProductId).PurchaseCount > 0)
                {
                    Debug.Log("purchased starter pack " + starterPackConfig.StoreProductId);
                    starterPackConfig = GetStarterPackConfig(starterPackConfig.YesNextStarterPackConfigId);
                }
                else
                {
                    Debug.Log("timeout starter pack " + starterPackConfig.StoreProductId);
                    starterPackConfig = GetStarterPackConfig(starterPackConfig.NoNextStarterPackConfigId);
                }

                if (starterPackConfig != null)
                {
                    UserStarterPack.StarterPackConfigId = starterPackConfig.StarterPackConfigId;
                    StoreProduct storeProduct = GetStoreProduct(starterPackConfig.StoreProductId);
                    // If the next pack's product was already bought, it is not offered: the pack
                    // goes straight to cooldown marked purchased, and the next call to this method
                    // moves on from there.
                    if (GetUserStoreProduct(storeProduct.StoreProductId).PurchaseCount == 0)
                    {
                        UserStarterPack.StoreProduct = storeProduct;
                        UserStarterPack.ActionRemainTime = storeProduct.BundleDuration;
                        UserStarterPack.Purchased = false;
                        UserStarterPack.AutoPopupShown = !starterPackConfig.AutoPopup;
                        UserStarterPack.ActionType = "Active";
                        UserStarterPackDao.Save(UserStarterPack);
                    }
                    else
                    {
                        UserStarterPack.Purchased = true;
                        UserStarterPack.ActionRemainTime = 0;
                        UserStarterPack.ActionType = "Cooldown";
                        UserStarterPackDao.Save(UserStarterPack);
                    }
                }
                else
                {
                    // With no next config, the id stays on the old config, so the pack stays in
                    // cooldown and each later call reaches this same point.
                    Debug.Log("no next starter pack available");
                }
            }
        }

        [Preload]
        public List<EventPackConfig> EventPackConfigList
        {
            get
            {
                if (_EventPackConfigList == null)
                {
                    _EventPackConfigList = EventPackConfigDao.GetAll().ToList();
                }
                return _EventPackConfigList;
            }
        }

        public List<EventPackConfig> GetEventPackConfigList(int eventId, int starterPackConfigId)
        {
            // Returns the event packs for an event that start from the given starter-pack config;
            // an empty list if none match.
            return EventPackConfigList.Where(x => x.EventId == eventId && x.CurrentStarterPackConfigId == starterPackConfigId).ToList();
        }

        public bool IsEventPackCustomization(Customization customization)
        {
            // Checks the event packs of the event this customization unlocks from, and returns
            // true if any of their reward groups include it.
            foreach (var eventPackConfig in EventPackConfigList.Where(x => x.EventId == customization.UnlockReferenceId))
            {
                StoreProduct storeProduct = GetStoreProduct(eventPackConfig.StoreProductId);
                List<Reward> rewardList = GetRewardList(storeProduct.RewardGroup);
                if (rewardList.Any(x => x.RewardType == "Customization" && x.RewardReferenceId == customization.CustomizationId))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsEventPackTool(Tool tool)
        {
            // Same check as for customizations, matching "Tool" rewards by ToolId.
            foreach (var eventPackConfig in EventPackConfigList.Where(x => x.EventId == tool.UnlockReferenceId))
            {
                StoreProduct storeProduct = GetStoreProduct(eventPackConfig.StoreProductId);
                List<Reward> rewardList = GetRewardList(storeProduct.RewardGroup);
                if (rewardList.Any(x => x.RewardType == "Tool" && x.RewardReferenceId == tool.ToolId))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Store

        #region UserRefund

        [Preload]
        public List<UserRefund> UserRefundList
        {
            get
            {
                if (_UserRefundList == null)
                {
                    _UserRefundList = UserRefundDao.GetAll().ToList();
                }
                return _UserRefundList;
            }
        }

        public List<UserRefund> GetUserRefundList()
        {
            // Cleared rows (empty type or reference 0) stay in storage for reuse, so only filled
            // rows are pending refunds.
            return UserRefundList.Where(x => x.RefundType != string.Empty && x.RefundReferenceId > 0).ToList();
        }

        public void AddToUserRefund(string refundType, int refundReferenceId)
        {
            // A row cleared by ApplyUserRefund is reused before a new one is created, so the table
            // grows only when every row is pending.
            UserRefund userRefund = UserRefundList.FirstOrDefault(x => x.RefundReferenceId == 0);
            if (userRefund == null)
            {
                userRefund = new UserRefund()
                {
                    RefundType = refundType,
                    RefundReferenceId = refundReferenceId
                };
                UserRefundDao.Create(userRefund);
                UserRefundList.Add(userRefund);
            }
            else
            {
                userRefund.RefundType = refundType;
                userRefund.RefundReferenceId = refundReferenceId;
                UserRefundDao.Save(userRefund);
            }
            UpdateHasUserRefund();
        }

        public void ApplyUserRefund(UserRefund userRefund)
        {
            switch (userRefund.RefundType)
            {
                case "Tool":
                    {
                        Tool tool = GetTool(userRefund.RefundReferenceId);
                        // The refund gives back the tool's unlock price in its unlock currency.
                        EarnCurrency(tool.UnlockType, tool.UnlockRequireAmount);
                    }
                    break;
                case "Customization":
                    {
                        Customization customization = GetCustomization(userRefund.RefundReferenceId);
                        EarnCurrency(customization.UnlockType, customization.UnlockCurrencyAmount);
                    }
                    break;
            }

            // The row is cleared rather than deleted, so AddToUserRefund can reuse it. An unknown
            // RefundType earns nothing but is still cleared.
            userRefund.RefundType = string.Empty;
            userRefund.RefundReferenceId = 0;
            UserRefundDao.Save(userRefund);
            UpdateHasUserRefund();
        }

        public void UpdateHasUserRefund()
        {
            // Uses the same filter as GetUserRefundList, so the flag is true exactly when that
            // list would be non-empty.
            UserData.HasUserRefund = UserRefundList.Any(x => x.RefundType != string.Empty && x.RefundReferenceId > 0);
        }

        public void UpdateHasServerMail(bool flag, bool requestServer = false)
        {
            // With requestServer, flag is ignored and HasServerMail is set in the callback from
            // the server mail list.
            if (requestServer)
            {
				ServerMailService.GetMailList((List<MailInfo> mailInfoList) =>
                    {
                        UserData.HasServerMail = mailInfoList.Count > 0;
                    }, false);
            }
            else
            {
                UserData.HasServerMail = flag;
            }
        }

        #endregion UserRefund

        #region TriggerEvent

        [Preload]
        public Dictionary<int, TriggerEvent> TriggerEventDict
        {
            get
            {
                if (_TriggerEventDict == null)
                {
                    _TriggerEventDict = TriggerEventDao.GetAll().ToDictionary(x => x.TriggerEventId);
                }
                return _TriggerEventDict;
            }
        }

        public TriggerEvent GetTriggerEvent(int triggerEventId)
        {
            if (TriggerEventDict.ContainsKey(triggerEventId))
            {
                return TriggerEventDict[triggerEventId];
            }
            return null;
        }

        public TriggerEvent GetRandomTriggerEvent(string triggerEventType, int npcId = 0)
        {
            // A positive npcId limits candidates to that NPC; 0 or less allows events from any
            // NPC.
            if (npcId > 0)
            {
                List<TriggerEvent> videoBundle = new List<TriggerEvent>();
                // Video events are considered only when VideoEventRecoverTime is 0. Candidates
                // must match the type, be allowed by CanTriggerEvent, and have the diner level
                // inside the inclusive start–end range.
                if (UserData.VideoEventRecoverTime == 0)
                {
                    videoBundle = TriggerEventDict.Values.Where(x => x.TriggerEventType == triggerEventType
                                                  && x.InputType == "Video" && x.NpcId == npcId
                                                  && x.StartDinerLevel <= UserData.DinerLevel && UserData.DinerLevel <= x.EndDinerLevel
                                                  && CanTriggerEvent(x)).OrderBy(x => SecureRandom.value).ToList();
                }
                // Falls back to non-video events when no video event qualified. Choosing a video
                // event resets the recover time, so the next call falls back until that time is 0
                // again.
                if (videoBundle.Count == 0)
                {
                    videoBundle = TriggerEventDict.Values.Where(x => x.TriggerEventType == triggerEventType
                                                                     && x.InputType != "Video" && x.NpcId == npcId
                                                                     && x.StartDinerLevel <= UserData.DinerLevel && UserData.DinerLevel <= x.EndDinerLevel
                                                                     && CanTriggerEvent(x)).OrderBy(x => SecureRandom.value).ToList();
                }
                else
                {
                    ResetVideoEventRecoverTime();
                }

                // Sorting by a random key and taking the first picks one candidate at random; null
                // if none qualified.
                return videoBundle.FirstOrDefault();
            }
            else
            {
                List<TriggerEvent> videoBundle = new List<TriggerEvent>();
                // Same choice as the NPC branch, without the NPC filter.
                if (UserData.VideoEventRecoverTime == 0)
                {
                    videoBundle = TriggerEventDict.Values.Where(x => x.TriggerEventType == triggerEventType
                                                  && x.InputType == "Video"
                                                  && x.StartDinerLevel <= UserData.DinerLevel && UserData.DinerLevel <= x.EndDinerLevel
                                                  && CanTriggerEvent(x)).OrderBy(x => SecureRandom.value).ToList();
                }
                if (videoBundle.Count == 0)
                {
                    videoBundle = TriggerEventDict.Values.Where(x => x.TriggerEventType == triggerEventType
                                                                     && x.InputType != "Video"
                                                                     && x.StartDinerLevel <= UserData.DinerLevel && UserData.DinerLevel <= x.EndDinerLevel
                                                                     && CanTriggerEvent(x)).OrderBy(x => SecureRandom.value).ToList();
                }
                else
                {
                    ResetVideoEventRecoverTime();
                }

                return videoBundle.FirstOrDefault();
            }
        }

        #endregion TriggerEvent
    }
}
