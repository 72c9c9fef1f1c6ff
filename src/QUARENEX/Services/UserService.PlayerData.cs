/*
 * Keeps the player's saved state for UserService. It lazily loads the single UserData row, the
 * customization catalog and the player's customization rows, and offers methods that change
 * currencies, NPC and timer fields, unlocks and chef challenges, most of them saving the change at
 * once through a DAO. Properties marked [Preload] are found by reflection and read in turn by
 * PreloadAsync, which fills their cached fields ahead of use and reports progress. Collaborating
 * services and the SQLite connection are looked up on first access and cached in backing fields.
 * Levelling up the diner ties much of this together: it unlocks content, refreshes gacha energy
 * and chef challenges, and updates event state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra;
using Melsatra.AdsService;
using Melsatra.Data;
using SQLite;
using UnityEngine;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Cached in _TenjinService; the lookup repeats on every access for as long as the field is
        /// still null.
        /// </summary>
        protected TenjinService TenjinService
        {
            get
            {
                if (_TenjinService == null)
                    SC.TryResolve(out _TenjinService);
                return _TenjinService;
            }
        }

        protected IAdsService AdsService
        {
            get
            {
                if (_AdsService == null)
                    SC.TryResolve(out _AdsService);
                return _AdsService;
            }
        }

        public IAPService IAPService
        {
            get
            {
                if (_IAPService == null)
                    SC.TryResolve(out _IAPService);
                return _IAPService;
            }
        }

        protected SocialService SocialService
        {
            get
            {
                if (_SocialService == null)
                    SC.TryResolve(out _SocialService);
                return _SocialService;
            }
        }

        protected QUARENEXFacebookService FacebookService
        {
            get
            {
                if (_FacebookService == null)
                    SC.TryResolve(out _FacebookService);
                return _FacebookService;
            }
        }

        /// <summary>
        /// Unlike the neighbouring getters, this one assigns the result of SC.Resolve rather than
        /// calling SC.TryResolve.
        /// </summary>
        public ServerMailService ServerMailService
        {
            get
            {
                if (_ServerMailService == null)
                    _ServerMailService = SC.Resolve<ServerMailService>();
                return _ServerMailService;
            }
        }

        protected QUARENEX.Managers.SoundManager SoundManager
        {
            get
            {
                if (_SoundManager == null)
                    SC.TryResolve(out _SoundManager);
                return _SoundManager;
            }
        }

        protected IUnitOfWork UnitOfWork
        {
            get
            {
                if (_UnitOfWork == null)
                    SC.TryResolve(out _UnitOfWork);
                return _UnitOfWork;
            }
        }

        /// <summary>
        /// The connection is taken from ProjectSQLiteDatabaseService on first use and cached until
        /// ResetConnection clears it.
        /// </summary>
        protected SQLiteConnection Connection
        {
            get
            {
                if (_Connection == null)
                    _Connection = SC.Resolve<ProjectSQLiteDatabaseService>().Connection;
                return _Connection;
            }
        }

        /// <summary>
        /// Clearing the cache makes the next read of Connection fetch the connection from
        /// ProjectSQLiteDatabaseService again.
        /// </summary>
        public void ResetConnection()
        {
            _Connection = null;
        }

        /// <summary>
        /// Holds _dbLock so this commit cannot interleave with CommitDatabase. A transaction is
        /// opened first when none is active, so the unit-of-work commit runs inside one.
        /// </summary>
        public void CommitUnitOfWork()
        {
            lock (_dbLock)
            {
                if (Connection != null && !Connection.IsInTransaction)
                    Connection.BeginTransaction();
                UnitOfWork.Commit();
            }
        }

        /// <summary>
        /// Opening a transaction when none is active means Commit always has a transaction to end.
        /// On an exception the message is logged and the transaction is rolled back, all while
        /// _dbLock is held.
        /// </summary>
        public void CommitDatabase()
        {
            lock (_dbLock)
            {
                try
                {
                    if (Connection != null)
                    {
                        if (!Connection.IsInTransaction)
                            Connection.BeginTransaction();
                        Connection.Commit();
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError("DB exception: " + exception.Message);
                    Connection.Rollback();
                }
            }
        }

        /// <summary>
        /// Built once by reflection over this instance's public and non-public instance properties.
        /// They are ordered by name before filtering, so preloading runs alphabetically: of the
        /// properties here, CustomizationDict comes first, then UserCustomizationDict, then
        /// UserData.
        /// </summary>
        protected List<PropertyInfo> PreloadPropertyList
        {
            get
            {
                if (_PreloadPropertyList == null)
                    _PreloadPropertyList = GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).OrderBy(x => x.Name)
                        .Where(x => x.GetCustomAttributes(true).Any(attribute => attribute is PreloadAttribute)).ToList();
                return _PreloadPropertyList;
            }
        }

        /// <summary>
        /// Each step invokes one property's getter only for its side effect of filling that
        /// property's cache. It then yields the share done before that step, so with four
        /// properties the values are 0, 0.25, 0.5 and 0.75, followed by 1. With no properties it
        /// yields only 1.
        /// </summary>
        public IEnumerator PreloadAsync()
        {
            var total = PreloadPropertyList.Count;
            for (var i = 0; i < total; i++)
            {
                var property = PreloadPropertyList[i];
                var getMethod = property.GetGetMethod(true);
                getMethod.Invoke(this, null);
                yield return (float)i / total;
            }

            yield return 1f;
        }

        /// <summary>
        /// Loads the first UserData row. If there is none, a row with starting values from the
        /// general config is created and stored. Derived fields are then filled in on the cached
        /// object every time it is loaded.
        /// </summary>
        [Preload]
        public UserData UserData
        {
            get
            {
                if (_UserData == null)
                {
                    // The whole table is read and only the first row is used; any further rows are
                    // ignored.
                    _UserData = UserDataDao.GetAll().ToList().FirstOrDefault();
                    if (_UserData == null)
                    {
                        _UserData = new UserData
                        {
                            Name = string.Empty,
                            Gender = string.Empty,
                            UserCoin = (int)GetGeneralConfig("InitialCoin"),
                            UserGem = (int)GetGeneralConfig("InitialGem"),
                            UserCash = (int)GetGeneralConfig("InitialCash"),
                            DinerLevel = 1,
                            ShopBuyRefreshRemainTime = (int)GetGeneralConfig("ShopBuyRefreshTime"),
                            UserMagicPowder = (int)GetGeneralConfig("InitialMagicPowder"),
                            InventoryLevel = 1,
                            NextShinyRemainCount = GetNextShinyRemainCount(),
                            NpcAppearRemainTime = (int)GetGeneralConfig("NpcAppearRefreshTime"),
                            CurrentNpcId = 0,
                            ChefChallengeBubbleShown = true,
                            VideoEventRecoverTime = (int)GetGeneralConfig("VideoEventRecoverTime"),
                            VideoRetryRecoverTime = 0,
                            EventPackEventId = 0,
                            EventPackRemainTime = 0,
                            PassiveGemRemainTime = 0,
                            UserEventPoint = 0,
                            CurrentEventRewardLevel = 0,
                            Inited = false,
                            GameTime = 0,
                            ShowDinerLevelUp = false
                        };
                        UserDataDao.Create(_UserData);
                    }

                    // The current and next levels are looked up objects, set only on the cached
                    // instance. For a stored DinerLevel of 3 they are GetDinerLevel(3) and
                    // GetDinerLevel(4).
                    _UserData.CurrentDinerLevel = GetDinerLevel(_UserData.DinerLevel);
                    _UserData.NextDinerLevel = GetDinerLevel(_UserData.DinerLevel + 1);
                    // Reading UserData here does not recurse, because _UserData is already
                    // assigned and the getter returns it directly.
                    _UserData.CurrentInventoryLevel = GetInventoryLevel(UserData.InventoryLevel);
                    _UserData.NextInventoryLevel = GetInventoryLevel(UserData.InventoryLevel + 1);
                    // A stored NPC id of 4 is kept only while HasAvailableEvent accepts it.
                    // Otherwise the NPC is cleared, its appear timer restarts from config, and the
                    // row is saved.
                    if (_UserData.CurrentNpcId == 4 && !HasAvailableEvent(_UserData.CurrentNpcId))
                    {
                        _UserData.CurrentNpcId = 0;
                        _UserData.NpcAppearRemainTime = (int)GetGeneralConfig("NpcAppearRefreshTime");
                        UserDataDao.Save(_UserData);
                    }

                    _UserData.CurrentNpc = GetNpc(_UserData.CurrentNpcId);
                    UserData.PassiveGem = GetTotalPassiveGem();
                }

                return _UserData;
            }
        }

        /// <summary>
        /// Returns true only on the first call for a given save, when Inited is still false. That
        /// call stamps the launch and sign-out times and the launch version, sets both PlayerPrefs
        /// volumes to 1, and persists everything. Later calls return false.
        /// </summary>
        public bool CheckFirstLaunch()
        {
            if (!UserData.Inited)
            {
                UserData.LaunchTime = DateTime.Now;
                UserData.SignOutTime = DateTime.Now;
                UserData.LaunchVersion = ApplicationDetails.CurrentDetails.ApplicationVersion;
                UserData.Inited = true;
                UserDataDao.Save(UserData);
                PlayerPrefs.SetFloat("music_volume", 1);
                PlayerPrefs.SetFloat("sound_volume", 1);
                PlayerPrefs.Save();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The sign-out time is the previous server time plus this session's length in seconds. For
        /// example, 10:00:00 with _currentSessionDuration of 90 gives 10:01:30. The current game
        /// time is stored alongside it.
        /// </summary>
        public void UpdateSignOutTime(DateTime previousServerDateTime)
        {
            Debug.Log("previousServerDateTime = " + previousServerDateTime + ", added seconds = " + _currentSessionDuration + ", sign out time = " + UserData.SignOutTime);
            UserData.SignOutTime = previousServerDateTime.AddSeconds(_currentSessionDuration);
            UserData.GameTime = GameTime.CurrentGameTime;
            UserDataDao.Save(UserData);
        }

        public void UpdatePlayer(string playerName, string gender)
        {
            UserData.Name = playerName;
            UserData.Gender = gender;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Matches the type names case-sensitively. Any other string, event points included, gives
        /// false.
        /// </summary>
        public bool CanSpendCurrency(string currencyType, int amount)
        {
            switch (currencyType)
            {
                case "Coin": return UserData.UserCoin >= amount;
                case "Gem": return UserData.UserGem >= amount;
                case "Cash": return UserData.UserCash >= amount;
                case "MagicPowder": return UserData.UserMagicPowder >= amount;
                default: return false;
            }
        }

        /// <summary>
        /// An unknown currency type is silently ignored here and in EarnCurrency.
        /// </summary>
        public void SpendCurrency(string currencyType, int amount)
        {
            switch (currencyType)
            {
                case "Coin": SpendCoin(amount); break;
                case "Gem": SpendGem(amount); break;
                case "Cash": SpendCash(amount); break;
                case "MagicPowder": SpendMagicPowder(amount); break;
            }
        }

        public void EarnCurrency(string currencyType, int amount)
        {
            switch (currencyType)
            {
                case "Coin": EarnCoin(amount); break;
                case "Gem": EarnGem(amount); break;
                case "Cash": EarnCash(amount); break;
                case "MagicPowder": EarnMagicPowder(amount); break;
            }
        }

        public bool CanSpendCoin(int amount)
        {
            return UserData.UserCoin >= amount;
        }

        /// <summary>
        /// Negative amounts are logged and rejected, so this cannot be used to add coins. The
        /// balance is not compared with amount here; CanSpendCoin is the separate test, and it is
        /// not done under the lock. The same pattern holds for the other Spend and Earn methods
        /// below.
        /// </summary>
        public void SpendCoin(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("spend coin negative amount: " + amount);
                    return;
                }

                UserData.UserCoin -= amount;
                UserDataDao.Save(UserData);
            }
        }

        public void EarnCoin(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("earn coin negative amount: " + amount);
                    return;
                }

                UserData.UserCoin += amount;
                UserDataDao.Save(UserData);
            }
        }

        public bool CanSpendGem(int amount)
        {
            return UserData.UserGem >= amount;
        }

        public void SpendGem(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("spend gem negative amount: " + amount);
                    return;
                }

                UserData.UserGem -= amount;
                UserDataDao.Save(UserData);
            }
        }

        public void EarnGem(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("earn gem negative amount: " + amount);
                    return;
                }

                UserData.UserGem += amount;
                UserDataDao.Save(UserData);
            }
        }

        public bool CanSpendCash(int amount)
        {
            return UserData.UserCash >= amount;
        }

        public void SpendCash(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("spend cash negative amount: " + amount);
                    return;
                }

                UserData.UserCash -= amount;
                UserDataDao.Save(UserData);
            }
        }

        public void EarnCash(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("earn cash negative amount: " + amount);
                    return;
                }

                UserData.UserCash += amount;
                UserDataDao.Save(UserData);
            }
        }

        public bool CanSpendMagicPowder(int amount)
        {
            return UserData.UserMagicPowder >= amount;
        }

        public void SpendMagicPowder(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("spend magic powder negative amount: " + amount);
                    return;
                }

                // Unlike the other currencies, spending magic powder also advances the
                // SpendMagicPowder achievement and the UseMagicPowderCount stat, which is saved in
                // its own UserStats row.
                UpdateAchievementAmount("SpendMagicPowder", amount);

                UserData.UserMagicPowder -= amount;
                UserDataDao.Save(UserData);

                UserStats.UseMagicPowderCount += amount;
                UserStatsDao.Save(UserStats);
            }
        }

        public void EarnMagicPowder(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("earn magic powder negative amount: " + amount);
                    return;
                }

                UserData.UserMagicPowder += amount;
                UserDataDao.Save(UserData);
            }
        }

        public bool CanSpendEventPoint(int amount)
        {
            return UserData.UserEventPoint >= amount;
        }

        public void SpendEventPoint(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("spend event point negative amount: " + amount);
                    return;
                }

                UserData.UserEventPoint -= amount;
                UserDataDao.Save(UserData);
            }
        }

        public void EarnEventPoint(int amount)
        {
            lock (_dataLock)
            {
                if (amount < 0)
                {
                    Debug.LogWarning("earn event point negative amount: " + amount);
                    return;
                }

                UserData.UserEventPoint += amount;
                UserDataDao.Save(UserData);
            }
        }

        /// <summary>
        /// Clears both the NPC object and its id, and restarts the appear countdown from the
        /// NpcAppearRefreshTime config.
        /// </summary>
        public void ResetNpc()
        {
            UserData.NpcAppearRemainTime = (int)GetGeneralConfig("NpcAppearRefreshTime");
            UserData.CurrentNpc = null;
            UserData.CurrentNpcId = 0;
            UserDataDao.Save(UserData);
        }

        public void ResetVideoEventRecoverTime()
        {
            UserData.VideoEventRecoverTime = (int)GetGeneralConfig("VideoEventRecoverTime");
            UserDataDao.Save(UserData);
        }

        public void ResetVideoRetryRecoverTime()
        {
            UserData.VideoRetryRecoverTime = (int)GetGeneralConfig("VideoRetryRecoverTime");
            UserDataDao.Save(UserData);
        }

        public void UpdateChefChallengeBubbleShown()
        {
            UserData.ChefChallengeBubbleShown = true;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Shows the given NPC at once by setting its remaining appear time to 0.
        /// </summary>
        public void ForceUpdateCurrentNpc(int npcId)
        {
            UserData.CurrentNpc = GetNpc(npcId);
            UserData.CurrentNpcId = npcId;
            UserData.NpcAppearRemainTime = 0;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Only changes the in-memory flag; nothing is saved until another method persists
        /// UserData.
        /// </summary>
        public void UpdateNeedFacebookSave(bool flag)
        {
            UserData.NeedFacebookSave = flag;
        }

        /// <summary>
        /// The flag is cleared right after the save is requested, without waiting for the callback.
        /// A failed save is only logged and does not set the flag back.
        /// </summary>
        public void DoFacebookSave()
        {
            lock (_saveLock)
            {
                FacebookService.SaveData(success => { Debug.Log("facebook save success:" + success); });
                UpdateNeedFacebookSave(false);
            }
        }

        /// <summary>
        /// The passive gem total is the PassiveGem customization bonus with a fallback of 0, cast
        /// to int.
        /// </summary>
        public int GetTotalPassiveGem()
        {
            var passiveGem = (int)GetCustomizationBonus("PassiveGem", 0);
            return passiveGem;
        }

        /// <summary>
        /// EarnGem already saves UserData. The second save stores the restarted
        /// PassiveGemRefreshTime countdown.
        /// </summary>
        public void CollectPassiveGem()
        {
            EarnGem(GetTotalPassiveGem());
            UserData.PassiveGemRemainTime = (int)GetGeneralConfig("PassiveGemRefreshTime");
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Does nothing when there is no next level. Otherwise it advances the level, then unlocks
        /// everything gated at or below the new level, refreshes gacha energy and chef challenges,
        /// and finally updates either server event state or event seats.
        /// </summary>
        public void DinerLevelUp()
        {
            if (UserData.NextDinerLevel != null)
            {
                // Order matters: Current is moved first, so that Next is looked up from the new
                // Current level plus one and DinerLevel follows Current.
                UserData.CurrentDinerLevel = UserData.NextDinerLevel;
                UserData.NextDinerLevel = GetDinerLevel(UserData.CurrentDinerLevel.Level + 1);
                UserData.DinerLevel = UserData.CurrentDinerLevel.Level;

                // Only tools with an empty UnlockType unlock automatically; tools with any other
                // UnlockType stay locked for the player to unlock that way.
                foreach (var userTool in UserToolDict.Values.Where(x => !x.IsUnlocked && x.Tool.UnlockDinerLevel <= UserData.DinerLevel))
                {
                    // not buy with diner level, unlock
                    if (string.IsNullOrEmpty(userTool.Tool.UnlockType))
                        UnlockUserTool(userTool, false);
                }

                foreach (var userCustomization in UserCustomizationDict.Values.Where(x => !x.IsUnlocked && x.Customization.UnlockDinerLevel <= UserData.DinerLevel))
                {
                    // not buy with diner level, unlock
                    if (string.IsNullOrEmpty(userCustomization.Customization.UnlockType))
                        UnlockUserCustomization(userCustomization, false);
                }

                // Shop slots unlock whatever their unlock type, and UpdateAllUserShopSlot(false)
                // runs once for each slot unlocked.
                foreach (var userShopSlot in UserShopSlotList.Where(x => !x.IsUnlocked && x.ShopSlot.UnlockDinerLevel <= UserData.DinerLevel))
                {
                    UnlockUserShopSlot(userShopSlot);
                    UpdateAllUserShopSlot(false);
                }

                // The backing list is read directly, not through a property, and every gacha's
                // MaxEnergy is recomputed for the new level.
                foreach (var userShopGacha in _UserShopGachaList)
                    userShopGacha.MaxEnergy = GetShopGachaMaxEnergy(userShopGacha);

                CheckResetRecipePoolGachaCount(string.Empty, 0);

                UserData.ShowDinerLevelUp = true;
                UserData.ChefChallengeBubbleShown = false;
                UserDataDao.Save(UserData);
                // Chef challenges are prepared for the level after the new one; for example,
                // reaching level 5 calls UpdateChefChallengeRecipeList(6, true).
                UpdateChefChallengeRecipeList(UserData.DinerLevel + 1, true);

                // Both conditions must hold: the new level must equal EventUnlockDinerLevel
                // exactly, and HasServerEvent must be true. Otherwise the else branch checks event
                // seats whose unlock level equals the new level exactly, skipping seats with a
                // null EventSeat.
                if (UserData.DinerLevel == (int)GetGeneralConfig("EventUnlockDinerLevel") && HasServerEvent()) // server event
                {
                    UserData.CurrentEventRewardLevel = GetUserEventRewardLevel(UserData.ServerEventId);
                    UserDataDao.Save(UserData);
                }
                else
                {
                    foreach (var userEventSeat in UserEventSeatList.Where(x => x.EventSeat != null && x.EventSeat.UnlockDinerLevel == UserData.DinerLevel))
                    {
                        CheckUpdateEventSeat(userEventSeat);
                    }
                }
            }
        }

        public void ResetShowShopRefreshed()
        {
            UserData.ShowShopRefreshed = false;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Draws the countdown from the NextShinyRecipeMin and NextShinyRecipeMax config values.
        /// </summary>
        public int GetNextShinyRemainCount()
        {
            return SecureRandom.Range((int)GetGeneralConfig("NextShinyRecipeMin"), (int)GetGeneralConfig("NextShinyRecipeMax"));
        }

        /// <summary>
        /// Keyed by CustomizationId. ToDictionary throws if two catalog rows share an id.
        /// </summary>
        [Preload]
        public Dictionary<int, Customization> CustomizationDict
        {
            get
            {
                if (_CustomizationDict == null)
                    _CustomizationDict = CustomizationDao.GetAll().ToDictionary(x => x.CustomizationId, x => x);
                return _CustomizationDict;
            }
        }

        /// <summary>
        /// Returns null for an id that is not in the catalog.
        /// </summary>
        public Customization GetCustomization(int customizationId)
        {
            if (CustomizationDict.ContainsKey(customizationId))
                return CustomizationDict[customizationId];
            return null;
        }

        /// <summary>
        /// Only customizations whose UnlockType is "Event" are considered. The first one that
        /// matches both the type and the event id is returned, or null if none match.
        /// </summary>
        public Customization GetCustomization(string customizationType, int eventId)
        {
            return CustomizationDict.Values.FirstOrDefault(x => x.CustomizationType == customizationType && x.UnlockType == "Event" && x.UnlockReferenceId == eventId);
        }

        /// <summary>
        /// Keyed by CustomizationId, with each row's Customization filled from the catalog. A row
        /// whose id is missing from the catalog gets a null Customization.
        /// </summary>
        [Preload]
        public Dictionary<int, UserCustomization> UserCustomizationDict
        {
            get
            {
                if (_UserCustomizationDict == null)
                {
                    _UserCustomizationDict = UserCustomizationDao.GetAll().ToDictionary(x => x.CustomizationId, x => x);
                    foreach (var userCustomization in _UserCustomizationDict.Values)
                        userCustomization.Customization = GetCustomization(userCustomization.CustomizationId);
                }
                return _UserCustomizationDict;
            }
        }

        public UserCustomization GetUserCustomization(int customizationId)
        {
            if (UserCustomizationDict.ContainsKey(customizationId))
                return UserCustomizationDict[customizationId];
            return null;
        }

        /// <summary>
        /// Creates a saved row for each catalog customization that the player has no row for yet,
        /// leaving existing rows untouched. A new row starts unlocked only if its catalog entry is
        /// Default. It is marked new only when it is not default and unlocks above diner level 1.
        /// </summary>
        public void InitUserCustomization()
        {
            foreach (var customization in CustomizationDict.Values)
            {
                var userCustomization = GetUserCustomization(customization.CustomizationId);
                if (userCustomization == null)
                {
                    userCustomization = new UserCustomization
                    {
                        CustomizationId = customization.CustomizationId,
                        IsUnlocked = customization.Default,
                        IsNew = !customization.Default && customization.UnlockDinerLevel > 1
                    };
                    UserCustomizationDao.Create(userCustomization);
                    // The row is added to the cached dictionary before Customization is assigned.
                    // Both refer to the same object, so the dictionary entry also gets the
                    // reference.
                    UserCustomizationDict.Add(userCustomization.CustomizationId, userCustomization);
                    userCustomization.Customization = customization;

                    // A coin, gem or cash item priced at 0 has its new marker cleared and is saved
                    // a second time.
                    if (userCustomization.Customization.UnlockType == "Coin" || userCustomization.Customization.UnlockType == "Gem" || userCustomization.Customization.UnlockType == "Cash")
                    {
                        // shop bundle
                        if (userCustomization.Customization.UnlockCurrencyAmount == 0) // default
                        {
                            userCustomization.IsNew = false;
                            UserCustomizationDao.Save(userCustomization);
                        }
                    }
                }
            }
        }

        public bool IsPlayerCustomization(string customizationType)
        {
            return customizationType == "PlayerHead" || customizationType == "PlayerBody" || customizationType == "PlayerHat";
        }

        /// <summary>
        /// With the default empty theme, it counts every unlocked non-player customization. With a
        /// theme, it also requires a matching Theme and UpdateAchievement to be true, so the two
        /// branches can count differently for the same items.
        /// </summary>
        public int GetOwnedDecorationCount(string theme = "")
        {
            if (theme == string.Empty)
                return UserCustomizationDict.Values.Count(x => !IsPlayerCustomization(x.Customization.CustomizationType) && x.IsUnlocked);
            return UserCustomizationDict.Values.Count(x => !IsPlayerCustomization(x.Customization.CustomizationType) && x.Customization.Theme == theme && x.Customization.UpdateAchievement && x.IsUnlocked);
        }

        public int GetOwnedPlayerCustomizationCount()
        {
            return UserCustomizationDict.Values.Count(x => IsPlayerCustomization(x.Customization.CustomizationType) && x.Customization.UpdateAchievement && x.IsUnlocked);
        }

        /// <summary>
        /// Only assigned, incomplete challenges are considered. They are ordered by descending type
        /// check order and then by slot, and the first one the recipe satisfies is completed and
        /// returned. Returns null if none match.
        /// </summary>
        public UserChefChallengeRecipe CheckAssignChefChallengeRecipe(UserRecipe userRecipe, bool isNew, bool shiny, bool withMagicPowder)
        {
            foreach (var userChefChallengeRecipe in UserChefChallengeRecipeList.Where(x => x.ChefChallengeRecipe != null && !x.Completed).OrderByDescending(x => GetChefChallengeTypeCheckOrder(x.ChefChallengeRecipe)).ThenBy(x => x.Slot))
            {
                switch (userChefChallengeRecipe.ChefChallengeRecipe.ChefChallengeType)
                {
                    case "SpecificDish":
                    case "RandomOwnedDish":
                        // Both of these types need the exact recipe id and a rating of at least
                        // the challenge's rating.
                        if (userRecipe.RecipeId == userChefChallengeRecipe.RecipeId && userRecipe.Rating >= userChefChallengeRecipe.ChefChallengeRecipe.Rating)
                        {
                            AssignChefChallengeRecipe(userChefChallengeRecipe, userRecipe, shiny);
                            return userChefChallengeRecipe;
                        }

                        break;

                    // Any shiny result qualifies, whatever the recipe or its rating.
                    case "ShinyDish":
                        if (shiny)
                        {
                            AssignChefChallengeRecipe(userChefChallengeRecipe, userRecipe, shiny);
                            return userChefChallengeRecipe;
                        }

                        break;

                    case "MagicPowderDish":
                        if (withMagicPowder && userRecipe.Rating >= userChefChallengeRecipe.ChefChallengeRecipe.Rating)
                        {
                            AssignChefChallengeRecipe(userChefChallengeRecipe, userRecipe, shiny);
                            return userChefChallengeRecipe;
                        }

                        break;

                    // A new recipe must carry the tag given by ReferenceId when it is positive,
                    // and must use the challenge's ToolType when one is set. Rating is not
                    // checked.
                    case "NewDish":
                        if (isNew)
                        {
                            if (userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId > 0 && !userRecipe.TagList.Any(x => x.TagId == userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId))
                                break;

                            if (!string.IsNullOrEmpty(userChefChallengeRecipe.ChefChallengeRecipe.ToolType) && userRecipe.Recipe.ToolType != userChefChallengeRecipe.ChefChallengeRecipe.ToolType)
                                break;

                            AssignChefChallengeRecipe(userChefChallengeRecipe, userRecipe, shiny);
                            return userChefChallengeRecipe;
                        }

                        break;

                    // Uses the same tag and tool filters as NewDish but adds a rating test. For
                    // example, with ReferenceId 0, an empty ToolType and a required rating of 2, a
                    // recipe rated 3 qualifies.
                    case "Dish":
                        if (userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId > 0 && !userRecipe.TagList.Any(x => x.TagId == userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId))
                            break;

                        if (!string.IsNullOrEmpty(userChefChallengeRecipe.ChefChallengeRecipe.ToolType) && userRecipe.Recipe.ToolType != userChefChallengeRecipe.ChefChallengeRecipe.ToolType)
                            break;

                        if (userRecipe.Rating >= userChefChallengeRecipe.ChefChallengeRecipe.Rating)
                        {
                            AssignChefChallengeRecipe(userChefChallengeRecipe, userRecipe, shiny);
                            return userChefChallengeRecipe;
                        }

                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Records the recipe that fulfilled the challenge, including whether it was shiny, marks
        /// the challenge completed and saves it.
        /// </summary>
        private void AssignChefChallengeRecipe(UserChefChallengeRecipe userChefChallengeRecipe, UserRecipe userRecipe, bool shiny)
        {
            userChefChallengeRecipe.Recipe = userRecipe.Recipe;
            userChefChallengeRecipe.RecipeId = userRecipe.RecipeId;
            userChefChallengeRecipe.Shiny = shiny;
            userChefChallengeRecipe.Completed = true;
            UserChefChallengeRecipeDao.Save(userChefChallengeRecipe);
        }

        /// <summary>
        /// False when no challenge is assigned. Otherwise true only if every assigned challenge is
        /// completed; entries with a null ChefChallengeRecipe are ignored.
        /// </summary>
        public bool CanCompleteChefChallenge()
        {
            if (UserChefChallengeRecipeList.Count(x => x.ChefChallengeRecipe != null) == 0)
                return false;

            foreach (var userChefChallengeRecipe in UserChefChallengeRecipeList)
            {
                if (userChefChallengeRecipe.ChefChallengeRecipe != null && !userChefChallengeRecipe.Completed)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Completing the chef challenge levels up the diner, and that level-up also sets up the
        /// next round of challenges.
        /// </summary>
        public void CompleteChefChallenge()
        {
            DinerLevelUp();
        }
    }
}
