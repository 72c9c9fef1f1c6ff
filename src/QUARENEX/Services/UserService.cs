/*
 * Part of the game's central user-state service: it declares lock objects plus cached
 * configuration and player-data fields, and it loads achievement definitions and player
 * achievement records. Both achievement lists are read from their DAOs on first access and then
 * kept in memory. The UserAchievementList getter relies on AchievementList through GetAchievement
 * to attach each record to a definition. Records with no matching definition are left out of the
 * cache. The getters shown here take none of the lock objects declared in this part.
 */
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra.AdsService;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Melsatra.Data;
using QUARENEX.Managers;
using SQLite;
using System;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        /// <summary>
        /// One lock object per area of state, such as achievements, buffs, cooking, gacha, shop,
        /// stats and tutorial; no code in this part acquires any of them.
        /// </summary>
        object _achievementLock = new object();
        object _buffLock = new object();
        List<int> _ignoreRecipeList = new List<int>();
        object _dbLock = new object();
        object _dataLock = new object();
        object _saveLock = new object();
        /// <summary>
        /// Two fixed six-entry id lists set when the service is constructed.
        /// </summary>
        List<int> _firstGuestList = new List<int>() { 101, 102, 103, 104, 105, 106 };
        List<int> _secondGuestList = new List<int>() { 201, 202, 203, 204, 205, 206 };
        List<UserRecipe> _correctAnswerList = new List<UserRecipe>();
        List<UserRecipe> _wrongAnswerList = new List<UserRecipe>();
        /// <summary>
        /// Language code defaults to "EN" until something assigns another value.
        /// </summary>
        string _CurrentLanguage = "EN";
        int _CheatTriggerEventId = 1;
        object _cookLock = new object();
        object _gachaLock = new object();
        object _shopLock = new object();
        object _statsLock = new object();
        object _starterPackLock = new object();
        object _tutorialLock = new object();
        object gameProgressLock = new object();

        List<Booster> _BoosterList;
        List<Buff> _BuffList;
        List<UserBuff> _UserBuffList;
        Dictionary<int, Npc> _NpcDict;
        int _previousNpcId;
        List<ChefChallengeRecipe> _ChefChallengeRecipeList;
        /// <summary>
        /// Public constant of 9, readable by other classes without an instance.
        /// </summary>
        public const int CHEF_CHALLENGE_RECIPE_COUNT = 9;
        List<UserChefChallengeRecipe> _UserChefChallengeRecipeList;
        TenjinService _TenjinService;
        IAdsService _AdsService;
        IAPService _IAPService;
        SocialService _SocialService;
        QUARENEXFacebookService _FacebookService;
        ServerMailService _ServerMailService;
        SoundManager _SoundManager;
        IUnitOfWork _UnitOfWork;
        SQLiteConnection _Connection;
        List<PropertyInfo> _PreloadPropertyList;
        UserData _UserData;
        Dictionary<int, Customization> _CustomizationDict;
        Dictionary<int, UserCustomization> _UserCustomizationDict;
        List<UserCustomizationSpot> _UserCustomizationSpotList;
        UserCustomizationSpot _PetCustomizationSpot;
        ServerEventService _ServerEventService;
        bool _hasServerEventInfo;
        List<UserEventRecord> _UserEventRecordList;
        List<ServerEvent> _ServerEventList;
        List<EventSeat> _EventSeatList;
        List<UserEventSeat> _UserEventSeatList;
        List<EventSequence> _EventSequenceList;
        List<EventQuest> _EventQuestList;
        List<EventChallengeRecipe> _EventChallengeRecipeList;
        List<UserEventChallengeRecipe> _UserEventChallengeRecipeList;
        List<EventReward> _EventRewardList;
        List<EventRecipePool> _EventRecipePoolList;
        List<EventTagPool> _EventTagPoolList;
        List<FoodQuizConfig> _FoodQuizConfigList;
        List<RecipeText> _RecipeTextList;
        RecipeText _recipeText;
        List<TriggerEventText> _TriggerEventTextList;
        TriggerEventText _triggerEventText;
        Dictionary<string, TutorialText> _TutorialTextDict;
        Dictionary<string, UIText> _UITextDict;
        List<OtherText> _OtherTextList;
        OtherText _otherText;
        List<ScheduleNotificationText> _ScheduleNotificationTextList;
        ScheduleNotificationText _scheduleNotificationText;
        Dictionary<int, DinerLevel> _DinerLevelDict;
        Dictionary<int, InventoryLevel> _InventoryLevelDict;
        Dictionary<string, GeneralConfig> _GeneralConfigDict;
        List<RushGemConfig> _RushGemConfigList;
        bool _CheatBuyIAP;
        bool _CheatSkipVideo;
        bool _CheatForceShiny;
        bool _CheatShowHint;
        List<TriggerEvent> _triggerEventList;
        bool _CheatEventSeatCooldown;
        Dictionary<int, Tag> _TagDict;
        Dictionary<int, UserTag> _UserTagDict;
        Dictionary<int, TagGroupConfig> _TagGroupConfigDict;
        List<RecipeRating> _RecipeRatingList;
        List<IngredientGroupConfig> _IngredientGroupConfigList;
        Dictionary<int, Recipe> _RecipeDict;
        Dictionary<int, UserRecipe> _UserRecipeDict;
        List<ToolConfig> _ToolConfigList;
        Dictionary<int, Tool> _ToolDict;
        Dictionary<int, UserTool> _UserToolDict;
        List<UserToolSpot> _UserToolSpotList;
        List<CookSpot> _CookSpotList;
        List<UserCookSpot> _UserCookSpotList;
        int _RecipePoolMaxGachaCount;
        List<MagicPowderEffect> _MagicPowderEffectList;
        List<Reward> _RewardList;
        Dictionary<int, FBInviteReward> _FBInviteRewardDict;
        Dictionary<int, UserFBInviteReward> _UserFBInviteRewardDict;
        List<Ingredient> _IngredientList;
        List<UserIngredient> _UserIngredientList;
        List<ShopGacha> _ShopGachaList;
        List<UserShopGacha> _UserShopGachaList;
        List<ShopGachaConfig> _ShopGachaConfigList;
        List<ShopGachaBonus> _ShopGachaBonusList;
        List<ShopBuyConfig> _ShopBuyConfigList;
        List<ShopSlot> _ShopSlotList;
        List<UserShopSlot> _UserSlotList;
        List<ShopBuyConfig> _shopBuyConfigList;
        Dictionary<int, PlayerSkill> _PlayerSkillDict;
        List<PlayerSkillLevel> _PlayerSkillLevelList;
        /// <summary>
        /// Public mutable fields, unlike the private cached collections around them.
        /// </summary>
        public int BonusShopGachaStep;
        public float RefreshTimeBuff;
        Dictionary<int, UserPlayerSkill> _UserPlayerSkillDict;
        Dictionary<string, UserFirstOpen> _UserFirstOpenDict;
        UserStats _UserStats;
        List<StoreProduct> _StoreProductList;
        List<UserStoreProduct> _UserStoreProductList;
        Dictionary<int, StarterPackConfig> _StarterPackConfigDict;
        UserStarterPack _UserStarterPack;
        List<EventPackConfig> _EventPackConfigList;
        List<UserRefund> _UserRefundList;
        Dictionary<int, TriggerEvent> _TriggerEventDict;
        List<TriggerEventOption> _TriggerEventOptionList;
        List<TriggerEventScene> _TriggerEventSceneList;
        List<TriggerEventCharacter> _TriggerEventCharacterList;
        Dictionary<int, UserTriggerEvent> _UserTriggerEventDict;
        List<UserTutorial> _userTutorialList;
        Dictionary<string, UserTutorial> _UserTutorialDict;
        int _NpcAppearDinerLevel;
        float _currentSessionDuration;
        float _currentGameTime;

        #region Achievement

        /// <summary>
        /// Backing cache that stays null until AchievementList is first read.
        /// </summary>
        List<Achievement> _AchievementList;
        [Preload]
        public List<Achievement> AchievementList
        {
            get
            {
                // The null check makes loading happen once: an empty result is still a non-null
                // list, so it is not queried again.
                if (_AchievementList == null)
                {
                    // ToList materializes the query, so later reads use the cached list instead of
                    // re-running it.
                    _AchievementList = AchievementDao.GetAll().ToList();
                }
                return _AchievementList;
            }
        }
        /// <summary>
        /// Finds an exact type-and-level match first and falls back one level on a miss. With
        /// definitions for levels 1 to 4, level 5 returns the level 4 entry, and level 6 returns
        /// null because it steps back only once.
        /// </summary>
        public Achievement GetAchievement(string achievementType, int level)
        {
            Achievement achc = AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Level == level);
            if (achc != null)
            {
                return achc;
            }
            else
            {
                // The fallback is a single level-1 lookup and can still return null.
                return AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Level == (level - 1));
            }
        }

        List<UserAchievement> _UserAchievementList;
        [Preload]
        public List<UserAchievement> UserAchievementList
        {
            get
            {
                if (_UserAchievementList == null)
                {
                    // Records come straight from the DAO, and the filtering below affects only
                    // this in-memory copy.
                    _UserAchievementList = UserAchievementDao.GetAll().ToList();
                    List<UserAchievement> missingList = new List<UserAchievement>();
                    foreach (UserAchievement userAchc in _UserAchievementList)
                    {
                        // Level+1 links each record to the definition of its next level. For a
                        // record at level 3 with definitions up to 3, the lookup for 4 fails and
                        // falls back to 3, so the record keeps its own level's definition. The
                        // link is null only when neither Level+1 nor Level is defined, for example
                        // for a type with no definitions at all.
                        userAchc.Achievement = GetAchievement(userAchc.AchievementType, userAchc.Level + 1);
                        if (userAchc.Achievement == null)
                            missingList.Add(userAchc);
                    }
                    // Logs how many records will be dropped so that data missing from the
                    // definitions is visible at runtime.
                    if (missingList.Count > 0)
                        Debug.LogWarning("!!!!!!! achievement remove count: " + missingList.Count);
                    // Removal waits until the loop has finished because changing
                    // _UserAchievementList inside the foreach over it would throw
                    // InvalidOperationException.
                    if (missingList.Count > 0)
                    {
                        // Only the cached list loses these records. No DAO call here deletes them,
                        // so a fresh load would read them again.
                        foreach (UserAchievement userAchc in missingList)
                            _UserAchievementList.Remove(userAchc);
                    }
                }
                // Returns the same list instance on every call, so a change one caller makes is
                // seen by all other callers.
                return _UserAchievementList;
            }
        }

        #endregion
    }
}
