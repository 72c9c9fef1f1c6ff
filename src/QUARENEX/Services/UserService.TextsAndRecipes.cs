/*
 * Part of UserService that loads game tables through DAO objects into lazily built caches and
 * answers lookups from them: localized texts, diner and inventory levels, general config values,
 * rush-gem pricing, tags, ingredient groups, recipes, and per-user recipe and tag progress. Each
 * cache property fills its backing field on first access and returns that same object afterwards.
 * Every localized getter picks one of seven text columns by CurrentLanguage, which InitLanguage or
 * SetLanguage sets. Per-user rows are changed in memory and written back through their DAO's Save
 * or Create. Cheat flags held in fields are toggled here too.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using QUARENEX.Models;
using System;
using QUARENEX.Business;
using System.Text;
using System.IO;
using Melsatra;

namespace QUARENEX.Services
{
    public partial class UserService 
    {
        #region Language
        /// <summary>
        /// Picks the language once per device. When no "language" preference is stored, the system
        /// language selects one of seven codes, with English for any other system language, and
        /// SetLanguage stores that code. Later launches take the else branch and reuse the saved
        /// code even if the system language has changed.
        /// </summary>
        public void InitLanguage()
        {
            if (!PlayerPrefs.HasKey("language"))
            {
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    SetLanguage("zhTW");
                }
                else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    SetLanguage("zhCN");
                }
                else if (Application.systemLanguage == SystemLanguage.French)
                {
                    SetLanguage("FR");
                }
                else if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    SetLanguage("JP");
                }
                else if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    SetLanguage("KR");
                }
                else if (Application.systemLanguage == SystemLanguage.Thai)
                {
                    SetLanguage("TH");
                }
                else
                {
                    SetLanguage("EN");
                }

            }
            else
            {
                // The stored string is passed on unchecked. A code outside the seven handled by
                // the text getters makes all of them return string.Empty.
                var language = PlayerPrefs.GetString("language");
                SetLanguage(language);
            }
        }

        /// <summary>
        /// Sets CurrentLanguage, which every Get...Text method reads on each call. PlayerPrefs.Save
        /// writes the choice to disk at once instead of only when the application quits normally.
        /// </summary>
        public void SetLanguage(string language)
        {
            CurrentLanguage = language;
            PlayerPrefs.SetString("language", CurrentLanguage);
            PlayerPrefs.Save();
        }

        #endregion

        #region recipe text
        /// <summary>
        /// Loads every RecipeText row once and keeps the list. Lookups then scan it linearly by
        /// type and recipe id.
        /// </summary>
        [Preload]
        public List<RecipeText> RecipeTextList
        {
            get
            {
                if (_RecipeTextList == null)
                {
                    _RecipeTextList = RecipeTextDao.GetAll().ToList();
                }
                return _RecipeTextList;
            }
        }

        /// <summary>
        /// Returns the current language's column of the first row that matches both type and recipe
        /// id. No match, or an unrecognized language, gives string.Empty. The match is kept in the
        /// _recipeText field rather than a local, so after each call that field holds the last row
        /// found, or null.
        /// </summary>
        public string GetRecipeText(string recipeTextType, int recipeId)
        {
            _recipeText = RecipeTextList.Where(x => x.RecipeTextType == recipeTextType && x.RecipeId == recipeId)
                .FirstOrDefault();
            if (_recipeText != null)
            {
                switch (CurrentLanguage)
                {
                    case "EN": return _recipeText.TextEN;
                    case "zhTW": return _recipeText.TextZHTW;
                    case "zhCN": return _recipeText.TextZHCN;
                    case "JP": return _recipeText.TextJP;
                    case "KR": return _recipeText.TextKR;
                    case "FR": return _recipeText.TextFR;
                    case "TH": return _recipeText.TextTH;
                }
            }
            return string.Empty;
        }
        #endregion

        #region trigger event text
        /// <summary>
        /// Cached like the recipe texts. Several rows may share the same type and id, and
        /// GetTriggerEventText chooses among them.
        /// </summary>
        [Preload]
        public List<TriggerEventText> TriggerEventTextList
        {
            get
            {
                if (_TriggerEventTextList == null)
                {
                    _TriggerEventTextList = TriggerEventTextDao.GetAll().ToList();
                }
                return _TriggerEventTextList;
            }
        }

        public string GetTriggerEventText(string triggerEventTextType, int triggerEventId)
        {
            // Matching rows are ordered by a SecureRandom.value key taken per row, and then the
            // first is taken. This lets one of several rows with the same type and id be returned
            // instead of always the first. With one match that row is returned; with none the
            // result is null and the method returns string.Empty.
            _triggerEventText = TriggerEventTextList.Where(x => x.TriggerEventTextType == triggerEventTextType && x.TriggerEventId == triggerEventId)
                .OrderBy(x => SecureRandom.value).FirstOrDefault();
            if (_triggerEventText != null)
            {
                switch (CurrentLanguage)
                {
                    case "EN": return _triggerEventText.TextEN;
                    case "zhTW": return _triggerEventText.TextZHTW;
                    case "zhCN": return _triggerEventText.TextZHCN;
                    case "JP": return _triggerEventText.TextJP;
                    case "KR": return _triggerEventText.TextKR;
                    case "FR": return _triggerEventText.TextFR;
                    case "TH": return _triggerEventText.TextTH;
                }
            }
            return string.Empty;
        }
        #endregion

        #region tutorial

        /// <summary>
        /// Tutorial texts keyed by TutorialName. ToDictionary throws ArgumentException if two rows
        /// share a name, unlike UITextDict below, which skips duplicates.
        /// </summary>
        [Preload]
        public Dictionary<string, TutorialText> TutorialTextDict
        {
            get
            {
                if (_TutorialTextDict == null)
                {
                    _TutorialTextDict = TutorialTextDao.GetAll().ToDictionary(x => x.TutorialName);
                }
                return _TutorialTextDict;
            }
        }

        /// <summary>
        /// An absent tutorial name or an unrecognized language yields string.Empty.
        /// </summary>
        public string GetTutorialText(string tutorialName)
        {
            if (TutorialTextDict.ContainsKey(tutorialName))
            {
                switch (CurrentLanguage)
                {
                    case "EN": return TutorialTextDict[tutorialName].TextEN;
                    case "zhTW": return TutorialTextDict[tutorialName].TextZHTW;
                    case "zhCN": return TutorialTextDict[tutorialName].TextZHCN;
                    case "JP": return TutorialTextDict[tutorialName].TextJP;
                    case "KR": return TutorialTextDict[tutorialName].TextKR;
                    case "FR": return TutorialTextDict[tutorialName].TextFR;
                    case "TH": return TutorialTextDict[tutorialName].TextTH;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the NpcId configured for the tutorial. It returns 0 when the name is absent, so
        /// callers must read 0 as "no entry".
        /// </summary>
        public int GetTutorialNpc(string tutorialName)
        {
            if (TutorialTextDict.ContainsKey(tutorialName))
            {
                return TutorialTextDict[tutorialName].NpcId;
            }
            return 0;
        }

        #endregion

        #region ui
        /// <summary>
        /// Built with an explicit loop instead of ToDictionary so that a duplicated UITextName does
        /// not throw. The first row for a name is kept, and each later duplicate is only logged as
        /// a warning.
        /// </summary>
        [Preload]
        public Dictionary<string, UIText> UITextDict
        {
            get
            {
                if (_UITextDict == null)
                {
                    _UITextDict = new Dictionary<string, UIText>();
                    foreach (var uiText in UITextDao.GetAll())
                    {
                        if (!_UITextDict.ContainsKey(uiText.UITextName))
                        {
                            _UITextDict.Add(uiText.UITextName, uiText);
                        }
                        else
                        {
                            Debug.LogWarning("Duplicated UIText - " + uiText.UITextName);
                        }
                    }
                }
                return _UITextDict;
            }
        }

        /// <summary>
        /// Uses the same column selection as the other text getters. An unknown name gives
        /// string.Empty, which callers cannot tell apart from an empty translation.
        /// </summary>
        public string GetUIText(string uiTextName)
        {
            if (UITextDict.ContainsKey(uiTextName))
            {
                switch (CurrentLanguage)
                {
                    case "EN": return UITextDict[uiTextName].TextEN;
                    case "zhTW": return UITextDict[uiTextName].TextZHTW;
                    case "zhCN": return UITextDict[uiTextName].TextZHCN;
                    case "JP": return UITextDict[uiTextName].TextJP;
                    case "KR": return UITextDict[uiTextName].TextKR;
                    case "FR": return UITextDict[uiTextName].TextFR;
                    case "TH": return UITextDict[uiTextName].TextTH;
                }
            }
            return string.Empty;
        }
        #endregion

        #region other text
        /// <summary>
        /// Loaded once like the other text tables. Rows are matched by type and ReferenceId.
        /// </summary>
        [Preload]
        public List<OtherText> OtherTextList
        {
            get
            {
                if (_OtherTextList == null)
                {
                    _OtherTextList = OtherTextDao.GetAll().ToList();
                }
                return _OtherTextList;
            }
        }

        /// <summary>
        /// Returns the first row matching type and ReferenceId. As with the other lookups, the row
        /// is stored in a field (_otherText) rather than a local.
        /// </summary>
        public string GetOtherText(string otherTextType, int referenceId)
        {
            _otherText = OtherTextList.Where(x => x.OtherTextType == otherTextType && x.ReferenceId == referenceId)
                .FirstOrDefault();
            if (_otherText != null)
            {
                switch (CurrentLanguage)
                {
                    case "EN": return _otherText.TextEN;
                    case "zhTW": return _otherText.TextZHTW;
                    case "zhCN": return _otherText.TextZHCN;
                    case "JP": return _otherText.TextJP;
                    case "KR": return _otherText.TextKR;
                    case "FR": return _otherText.TextFR;
                    case "TH": return _otherText.TextTH;
                }
            }
            return string.Empty;
        }
        #endregion

        #region schedule notification text

        /// <summary>
        /// Cached notification texts. GetRandomScheduleNotificationText filters them by type only.
        /// </summary>
        [Preload]
        public List<ScheduleNotificationText> ScheduleNotificationTextList
        {
            get
            {
                if (_ScheduleNotificationTextList == null)
                {
                    _ScheduleNotificationTextList = ScheduleNotificationTextDao.GetAll().ToList();
                }
                return _ScheduleNotificationTextList;
            }
        }

        /// <summary>
        /// Chooses among all rows of the given notification type, whatever their id, using the same
        /// random-key ordering as GetTriggerEventText. Repeated calls can therefore return
        /// different texts. If no row has that type, string.Empty is returned.
        /// </summary>
        public string GetRandomScheduleNotificationText(string scheduleNotificationType)
        {
            _scheduleNotificationText = ScheduleNotificationTextList
                .Where(x => x.ScheduleNotificationType == scheduleNotificationType).OrderBy(x => SecureRandom.value).FirstOrDefault();
            if (_scheduleNotificationText != null)
            {
                switch (CurrentLanguage)
                {
                    case "EN": return _scheduleNotificationText.TextEN;
                    case "zhTW": return _scheduleNotificationText.TextZHTW;
                    case "zhCN": return _scheduleNotificationText.TextZHCN;
                    case "JP": return _scheduleNotificationText.TextJP;
                    case "KR": return _scheduleNotificationText.TextKR;
                    case "FR": return _scheduleNotificationText.TextFR;
                    case "TH": return _scheduleNotificationText.TextTH;
                }
            }
            return string.Empty;
        }
        #endregion

        #region DinerLevel
        /// <summary>
        /// Diner levels keyed by Level. A duplicated level would make ToDictionary throw when the
        /// cache is first built.
        /// </summary>
        [Preload]
        public Dictionary<int, DinerLevel> DinerLevelDict
        {
            get
            {
                if (_DinerLevelDict == null)
                {
                    _DinerLevelDict = DinerLevelDao.GetAll().ToDictionary(x => x.Level);
                }
                return _DinerLevelDict;
            }
        }

        /// <summary>
        /// Returns null for undefined levels, for example one past the highest level.
        /// </summary>
        public DinerLevel GetDinerLevel(int level)
        {
            if (DinerLevelDict.ContainsKey(level))
            {
                return DinerLevelDict[level];
            }
            return null;
        }

        /// <summary>
        /// Passes UserData.CurrentDinerLevel's reward group to EarnRewardGroup, so
        /// CurrentDinerLevel must be non-null. It then clears ShowDinerLevelUp and saves UserData.
        /// After that it resets the energy of the shop gacha found for event id 0.
        /// </summary>
        public void CollectDinerLevelReward()
        {
            // collect reward
            EarnRewardGroup(UserData.CurrentDinerLevel.RewardGroup, false);
            UserData.ShowDinerLevelUp = false;
            UserDataDao.Save(UserData);
            ResetShopGachaEnergy(GetUserShopGachaByEventId(0));
        }
        #endregion

        #region InventoryLevel
        /// <summary>
        /// Inventory levels keyed by Level. UpgradeInventory treats the number of entries as the
        /// top level.
        /// </summary>
        [Preload]
        public Dictionary<int, InventoryLevel> InventoryLevelDict
        {
            get
            {
                if (_InventoryLevelDict == null)
                {
                    _InventoryLevelDict = InventoryLevelDao.GetAll().ToDictionary(x => x.Level);
                }
                return _InventoryLevelDict;
            }
        }

        /// <summary>
        /// Returns null for undefined levels. This is how NextInventoryLevel becomes null past the
        /// top.
        /// </summary>
        public InventoryLevel GetInventoryLevel(int level)
        {
            if (InventoryLevelDict.ContainsKey(level))
            {
                return InventoryLevelDict[level];
            }
            return null;
        }

        /// <summary>
        /// Spends the next level's fee through SpendCurrency, then advances only while
        /// InventoryLevel differs from the number of defined levels, so levels are assumed to run 1
        /// to Count. NextInventoryLevel must be non-null, because the first line reads it. Example
        /// with 5 levels at level 3: current becomes level 4, next becomes level 5, InventoryLevel
        /// becomes 4, and UserData is saved.
        /// </summary>
        public void UpgradeInventory()
        {
            // spend upgrade fee
            SpendCurrency(UserData.NextInventoryLevel.UpgradeCurrencyType, UserData.NextInventoryLevel.UpgradeCurrencyAmount);
            // check upgradable
            if (UserData.InventoryLevel != InventoryLevelDict.Count)
            {
                // Current and next are read before the increment, hence the offsets of +1 and +2.
                // From level 4 of 5, next becomes GetInventoryLevel(6), which is null.
                UserData.CurrentInventoryLevel = GetInventoryLevel(UserData.InventoryLevel + 1);
                UserData.NextInventoryLevel = GetInventoryLevel(UserData.InventoryLevel + 2);
                UserData.InventoryLevel++;
                UserDataDao.Save(UserData);
            }
        }
        #endregion

        #region GeneralConfig
        /// <summary>
        /// This dictionary is protected. Outside callers reach values only through
        /// GetGeneralConfig.
        /// </summary>
        [Preload]
        protected Dictionary<string, GeneralConfig> GeneralConfigDict
        {
            get
            {
                if (_GeneralConfigDict == null)
                {
                    _GeneralConfigDict = GeneralConfigDao.GetAll().ToDictionary(x => x.Key);
                }
                return _GeneralConfigDict;
            }
        }

        /// <summary>
        /// Returns the float value for key. A missing key is logged and returns 0, which zeroes any
        /// product built from it; for example, a missing ShinyCoinMultiplier makes the shiny base
        /// coin in GetRecipeServeCoin 0.
        /// </summary>
        public float GetGeneralConfig(string key)
        {
            if (GeneralConfigDict.ContainsKey(key))
            {
                return GeneralConfigDict[key].Value;
            }
            Debug.Log("general config " + key + " not found!");
            return 0;
        }
        #endregion

        #region Rush gem
        /// <summary>
        /// Rush tiers kept in DAO order. GetRushGem consumes them in exactly this order.
        /// </summary>
        [Preload]
        public List<RushGemConfig> RushGemConfigList
        {
            get
            {
                if (_RushGemConfigList == null)
                {
                    _RushGemConfigList = RushGemConfigDao.GetAll().ToList();
                }
                return _RushGemConfigList;
            }
        }

        /// <summary>
        /// Charges gems tier by tier. Each full tier costs RemainTime / SecondPerGem, and the tier
        /// that holds the rest of the time is rounded up. Example with tiers (60 s, 10 s per gem)
        /// and (3600 s, 60 s per gem) and remainTime 125: the first tier adds 6 and leaves 65, then
        /// the second adds 1 + 1, for 8 gems. Time beyond the sum of all tiers adds nothing more,
        /// because the loop simply ends.
        /// </summary>
        public int GetRushGem(int remainTime)
        {
            var time = remainTime;
            var gem = 0;
            foreach (var config in RushGemConfigList)
            {
                if (time <= config.RemainTime)
                {
                    // Ceiling division within the final tier: a partial chunk of seconds costs a
                    // whole gem. For example, 65 s at 60 s per gem costs 1 + 1 = 2.
                    gem += time / config.SecondPerGem + (time % config.SecondPerGem > 0 ? 1 : 0);
                    break;
                }
                // A fully consumed tier is charged by integer division, so its remainder is
                // dropped. For example, RemainTime 65 at 10 s per gem charges 6.
                gem += config.RemainTime / config.SecondPerGem;
                time -= config.RemainTime;
            }
            return gem;
        }
        #endregion

        #region cheat
        /// <summary>
        /// The cheat flags are read-only properties over fields that only their Toggle methods
        /// flip. This code keeps them in memory only and does not save them.
        /// </summary>
        public bool CheatBuyIAP
        {
            get
            {
                return _CheatBuyIAP;
            }
        }

        public void ToggleCheatBuyIAP()
        {
            _CheatBuyIAP = !_CheatBuyIAP;
        }

        public bool CheatSkipVideo
        {
            get
            {
                return _CheatSkipVideo;
            }
        }

        public void ToggleCheatSkipVideo()
        {
            _CheatSkipVideo = !_CheatSkipVideo;
        }

        public bool CheatForceShiny
        {
            get
            {
                return _CheatForceShiny;
            }
        }

        public void ToggleCheatForceShiny()
        {
            _CheatForceShiny = !_CheatForceShiny;
        }

        public bool CheatShowHint
        {
            get
            {
                return _CheatShowHint;
            }
        }

        public void ToggleCheatShowHint()
        {
            _CheatShowHint = !_CheatShowHint;
        }

        /// <summary>
        /// A list snapshot of TriggerEventDict.Values, taken once. Later changes to the dictionary
        /// are not reflected in it.
        /// </summary>
        protected List<TriggerEvent> triggerEventList
        {
            get
            {
                if (_triggerEventList == null)
                {
                    _triggerEventList = TriggerEventDict.Values.ToList();
                }
                return _triggerEventList;
            }
        }

        public int CheatTriggerEventId
        {
            get
            {
                return _CheatTriggerEventId;
            }
        }

        /// <summary>
        /// Steps _CheatTriggerEventId to the next event in triggerEventList, going back to id 1
        /// after the last entry. If the event returned for the current id is not in the list,
        /// IndexOf gives -1 and the first entry is chosen. With an empty list, -1 equals Count - 1,
        /// so id 1 is set.
        /// </summary>
        public void ToggleCheatTriggerEventId()
        {
            int idx = triggerEventList.IndexOf(GetTriggerEvent(_CheatTriggerEventId));
            if (idx == triggerEventList.Count - 1)
            {
                _CheatTriggerEventId = 1;
            }
            else
            {
                _CheatTriggerEventId = triggerEventList[idx + 1].TriggerEventId;
            }
        }

        public bool CheatEventSeatCooldown
        {
            get
            {
                return _CheatEventSeatCooldown;
            }
        }

        /// <summary>
        /// Turning the flag on also cuts every event seat in "Cooldown" that has more than 3
        /// remaining down to 3, and saves each changed seat. Turning it off leaves the seats as
        /// they are.
        /// </summary>
        public void ToggleCheatEventSeatCooldown()
        {
            _CheatEventSeatCooldown = !_CheatEventSeatCooldown;
            if (_CheatEventSeatCooldown)
            {
                foreach (var userEventSeat in UserEventSeatList)
                {
                    if (userEventSeat.ActionType == "Cooldown" && userEventSeat.RemainTime > 3)
                    {
                        userEventSeat.RemainTime = 3;
                        UserEventSeatDao.Save(userEventSeat);
                    }
                }
            }
        }
        #endregion

        #region Tag
        /// <summary>
        /// Tags keyed by TagId. GetTagList and UserTagDict resolve ids through this dictionary.
        /// </summary>
        [Preload]
        public Dictionary<int, Tag> TagDict
        {
            get
            {
                if (_TagDict == null)
                {
                    _TagDict = TagDao.GetAll().ToDictionary(x => x.TagId);
                }
                return _TagDict;
            }
        }

        public Tag GetTag(int tagId)
        {
            if (TagDict.ContainsKey(tagId))
            {
                return TagDict[tagId];
            }
            return null;
        }

        /// <summary>
        /// Returns the group's three tags in TagId1, TagId2, TagId3 order. An entry is null when
        /// its id is missing from TagDict. An unknown group gives an empty list, not null.
        /// </summary>
        public List<Tag> GetTagList(int tagGroup)
        {
            var tagList = new List<Tag>();
            var tagGroupConfig = GetTagGroupConfig(tagGroup);
            if (tagGroupConfig != null)
            {
                tagList.Add(GetTag(tagGroupConfig.TagId1));
                tagList.Add(GetTag(tagGroupConfig.TagId2));
                tagList.Add(GetTag(tagGroupConfig.TagId3));
            }
            return tagList;
        }
        #endregion

        #region UserTag
        /// <summary>
        /// After loading, each UserTag is linked to its Tag from TagDict. A row whose TagId has no
        /// Tag keeps a null Tag.
        /// </summary>
        [Preload]
        public Dictionary<int, UserTag> UserTagDict
        {
            get
            {
                if (_UserTagDict == null)
                {
                    _UserTagDict = UserTagDao.GetAll().ToDictionary(x => x.TagId);
                    foreach (var userTag in _UserTagDict.Values)
                    {
                        userTag.Tag = GetTag(userTag.TagId);
                    }
                }
                return _UserTagDict;
            }
        }

        public UserTag GetUserTag(int tagId)
        {
            if (UserTagDict.ContainsKey(tagId))
            {
                return UserTagDict[tagId];
            }
            return null;
        }

        /// <summary>
        /// Creates a zero-count UserTag for every Tag that lacks one. Each new row is persisted
        /// with Create and added to the cache, so GetUserTag sees it at once. Existing rows are
        /// untouched, so repeated calls create nothing new.
        /// </summary>
        public void InitUserTag()
        {
            foreach (var tag in TagDict.Values)
            {
                var userTag = GetUserTag(tag.TagId);
                if (userTag == null)
                {
                    userTag = new UserTag {
                        TagId = tag.TagId,
                        MatchCount = 0
                    };
                    UserTagDao.Create(userTag);
                    UserTagDict.Add(userTag.TagId, userTag);
                    userTag.Tag = tag;
                }
            }
        }

        /// <summary>
        /// Precondition: a UserTag for tagId must exist, which InitUserTag ensures. Otherwise
        /// GetUserTag returns null and the increment throws.
        /// </summary>
        public void UpdateMatchTagCount(int tagId)
        {
            var userTag = GetUserTag(tagId);
            userTag.MatchCount++;
            UserTagDao.Save(userTag);
        }

        #endregion

        #region TagGroupConfig
        /// <summary>
        /// Tag group configs keyed by TagGroup. GetTagGroupConfig below reads them for GetTagList.
        /// </summary>
        [Preload]
        public Dictionary<int, TagGroupConfig> TagGroupConfigDict
        {
            get
            {
                if (_TagGroupConfigDict == null)
                {
                    _TagGroupConfigDict = TagGroupConfigDao.GetAll().ToDictionary(x => x.TagGroup);
                }
                return _TagGroupConfigDict;
            }
        }

        private TagGroupConfig GetTagGroupConfig(int tagGroup)
        {
            if (TagGroupConfigDict.ContainsKey(tagGroup))
            {
                return TagGroupConfigDict[tagGroup];
            }
            return null;
        }
        #endregion

        #region Recipe Rating
        /// <summary>
        /// Sorted by RequireFV in descending order. GetRecipeRating matches on Rating, so this
        /// order matters only if ratings repeat.
        /// </summary>
        [Preload]
        public List<RecipeRating> RecipeRatingList
        {
            get
            {
                if (_RecipeRatingList == null)
                {
                    _RecipeRatingList = RecipeRatingDao.GetAll().OrderByDescending(x => x.RequireFV).ToList();
                }
                return _RecipeRatingList;
            }
        }

        /// <summary>
        /// Returns null when no row has this rating. One past the highest rating therefore makes
        /// NextRecipeRating null, which EarnFV treats as the top.
        /// </summary>
        public RecipeRating GetRecipeRating(int rating)
        {
            return RecipeRatingList.Where(x => x.Rating == rating).FirstOrDefault();
        }
        #endregion

        #region Ingredient
        [Preload]
        public List<IngredientGroupConfig> IngredientGroupConfigList
        {
            get
            {
                if (_IngredientGroupConfigList == null)
                {
                    _IngredientGroupConfigList = IngredientGroupConfigDao.GetAll().ToList();
                }
                return _IngredientGroupConfigList;
            }
        }

        /// <summary>
        /// Returns all config rows of one group in load order, or an empty list if there are none.
        /// Recipe setup uses a group only when it has exactly two rows.
        /// </summary>
        public List<IngredientGroupConfig> GetIngredientGroupConfigList(int ingredientGroup)
        {
            return IngredientGroupConfigList.Where(x => x.IngredientGroup == ingredientGroup).ToList();
        }

        /// <summary>
        /// Finds a group that holds both ingredients' types. For each row with ingredient1's type,
        /// it scans every row for one in the same group with ingredient2's type, returning the
        /// first such group in list order. Equal types, or no shared group, return 0. Example: rows
        /// (group 3, A) and (group 3, B) give 3 for ingredients A, B and also for B, A.
        /// </summary>
        public int GetIngredientGroup(Ingredient ingredient1, Ingredient ingredient2)
        {
            if (ingredient1.IngredientType != ingredient2.IngredientType)
            {
                foreach (var config in IngredientGroupConfigList)
                {
                    if (config.IngredientType == ingredient1.IngredientType)
                    {
                        foreach (var config2 in IngredientGroupConfigList)
                        {
                            if (config.IngredientGroup == config2.IngredientGroup && config2.IngredientType == ingredient2.IngredientType)
                            {
                                return config.IngredientGroup;
                            }
                        }
                    }
                }
            }
            return 0;
        }
        #endregion

        #region Recipe
        /// <summary>
        /// Recipes keyed by RecipeId. UserRecipeDict and InitUserRecipe link user rows to these
        /// entries.
        /// </summary>
        [Preload]
        public Dictionary<int, Recipe> RecipeDict
        {
            get
            {
                if (_RecipeDict == null)
                {
                    _RecipeDict = RecipeDao.GetAll().ToDictionary(x => x.RecipeId);
                }
                return _RecipeDict;
            }
        }

        public Recipe GetRecipe(int recipeId)
        {
            if (RecipeDict.ContainsKey(recipeId))
            {
                return RecipeDict[recipeId];
            }
            return null;
        }

        /// <summary>
        /// Only the first two entries of tagList are checked; each one must appear among the user
        /// recipe's tags. Entries beyond two are ignored, and an empty list matches any recipe. A
        /// UserRecipe for recipe.RecipeId must exist.
        /// </summary>
        public bool MatchTagList(Recipe recipe, List<Tag> tagList)
        {
            var tags = GetUserRecipe(recipe.RecipeId).TagList;
            var matched = true;
            if (tagList.Count > 0 && !tags.Any(x => x.TagId == tagList[0].TagId))
            {
                matched = false;
            }
            if (tagList.Count > 1 && !tags.Any(x => x.TagId == tagList[1].TagId))
            {
                matched = false;
            }
            return matched;
        }
        #endregion

        #region UserRecipe
        /// <summary>
        /// Builds the cache and completes each row: it links Recipe, sets the level-1 ingredients,
        /// fills TagList, and derives the current and next ratings. Rows whose RecipeId is absent
        /// from RecipeDict are removed from the cache only, with no DAO call here. This keeps
        /// Recipe non-null for every cached entry, which the event-dish counters rely on.
        /// </summary>
        [Preload]
        public Dictionary<int, UserRecipe> UserRecipeDict
        {
            get
            {
                if (_UserRecipeDict == null)
                {
                    _UserRecipeDict = UserRecipeDao.GetAll().ToDictionary(x => x.RecipeId);
                    var removeList = new List<UserRecipe>();
                    foreach (var userRecipe in _UserRecipeDict.Values)
                    {
                        userRecipe.Recipe = GetRecipe(userRecipe.RecipeId);
                        if (userRecipe.Recipe != null)
                        {
                            var igList = GetIngredientGroupConfigList(userRecipe.Recipe.IngredientGroup);
                            // GetIngredientGroupConfigList never returns null. A group with other
                            // than two rows leaves both ingredients unset.
                            if (igList != null && igList.Count == 2)
                            {
                                userRecipe.Ingredient1 = GetIngredient(igList[0].IngredientType, 1);
                                userRecipe.Ingredient2 = GetIngredient(igList[1].IngredientType, 1);
                            }
                            userRecipe.TagList = GetTagList(userRecipe.Recipe.TagGroup);
                            UpdateRecipeRating(userRecipe);
                        } else
                        {
                            removeList.Add(userRecipe);
                        }
                    }
                    // Removals are gathered during the loop and applied after it, because removing
                    // from a Dictionary while enumerating its Values throws
                    // InvalidOperationException.
                    if (removeList.Count > 0)
                    {
                        Debug.LogWarning("!!!!!!! recipe remove count: " + removeList.Count);
                    }
                    // finalizing
                    if (removeList.Count > 0)
                    {
                        foreach (var removeRecipe in removeList)
                        {
                            _UserRecipeDict.Remove(removeRecipe.RecipeId);
                        }
                    }
                }
                return _UserRecipeDict;
            }
        }

        public UserRecipe GetUserRecipe(int recipeId)
        {
            if (UserRecipeDict.ContainsKey(recipeId))
            {
                return UserRecipeDict[recipeId];
            }
            return null;
        }

        /// <summary>
        /// Creates a UserRecipe for each recipe that lacks one. It starts locked and marked new,
        /// with zero FV, rating and counts, and shows its hint at once only when ShowHintTime is 0.
        /// It is persisted with Create, cached, and completed exactly like loaded rows, so it is
        /// usable immediately. Existing rows are left alone.
        /// </summary>
        public void InitUserRecipe()
        {
            foreach (var recipe in RecipeDict.Values)
            {
                var userRecipe = GetUserRecipe(recipe.RecipeId);
                if (userRecipe == null)
                {
                    userRecipe = new UserRecipe {
                        RecipeId = recipe.RecipeId,
                        FV = 0,
                        Rating = 0,
                        GachaCount = 0,
                        RecipePoolGachaCount = 0,
                        ShowHint = recipe.ShowHintTime == 0,
                        IsUnlocked = false,
                        IsNew = true,
                        GemStep = 0
                    };

                    UserRecipeDao.Create(userRecipe);
                    UserRecipeDict.Add(userRecipe.RecipeId, userRecipe);
                    userRecipe.Recipe = recipe;
                    var igList = GetIngredientGroupConfigList(userRecipe.Recipe.IngredientGroup);
                    if (igList != null && igList.Count == 2)
                    {
                        userRecipe.Ingredient1 = GetIngredient(igList[0].IngredientType, 1);
                        userRecipe.Ingredient2 = GetIngredient(igList[1].IngredientType, 1);
                    }
                    userRecipe.TagList = GetTagList(userRecipe.Recipe.TagGroup);
                    UpdateRecipeRating(userRecipe);
                }
            }
        }

        /// <summary>
        /// Rating N maps to CurrentRecipeRating for N and NextRecipeRating for N + 1. A null next
        /// rating marks the top rating.
        /// </summary>
        public void UpdateRecipeRating(UserRecipe userRecipe)
        {
            userRecipe.CurrentRecipeRating = GetRecipeRating(userRecipe.Rating);
            userRecipe.NextRecipeRating = GetRecipeRating(userRecipe.Rating + 1);
        }

        /// <summary>
        /// Adds FV and raises Rating by at most one per call, even when FV passes several
        /// thresholds, and returns true only on a rating-up. At the top rating FV is not added and
        /// false is returned. Example: FV 90, next requires 100, earning 15 gives FV 105, rating +1
        /// and true. The FV total is kept, not reduced, so thresholds are cumulative.
        /// </summary>
        public bool EarnFV(UserRecipe userRecipe, int fv)
        {
            if (userRecipe.NextRecipeRating == null)
            {
                return false;
            }
            userRecipe.FV += fv;
            if (userRecipe.FV >= userRecipe.NextRecipeRating.RequireFV)
            {
                userRecipe.Rating++;
                // Rating is persisted first, and the current and next rating references are then
                // re-derived in memory from the new value.
                UserRecipeDao.Save(userRecipe);
                UpdateRecipeRating(userRecipe);
                return true;
            }
            else
            {
                UserRecipeDao.Save(userRecipe);
            }
            return false;
        }

        /// <summary>
        /// Accumulates steps and, on reaching RequireGemStep, calls EarnGem(1) and resets to 0, so
        /// any overflow is dropped. Example: the need is 5, the total is 4, and earning 3 gives 7,
        /// which is at least 5, so one gem is earned and the total becomes 0. The row is saved
        /// either way.
        /// </summary>
        public void EarnGemStep(UserRecipe userRecipe, int amount)
        {
            userRecipe.GemStep += amount;
            if (userRecipe.GemStep >= userRecipe.Recipe.RequireGemStep)
            {
                userRecipe.GemStep = 0;
                EarnGem(1);
            }
            UserRecipeDao.Save(userRecipe);
        }

        /// <summary>
        /// The row is written only when the flag actually changes, so repeated calls cause no DAO
        /// write.
        /// </summary>
        public void ReadUserRecipe(UserRecipe userRecipe)
        {
            if (userRecipe.IsNew)
            {
                userRecipe.IsNew = false;
                UserRecipeDao.Save(userRecipe);
            }
        }

        /// <summary>
        /// Like ReadUserRecipe, this saves only on the first change. ShowHint is never reset here.
        /// </summary>
        public void ShowHintUserRecipe(UserRecipe userRecipe)
        {
            if (!userRecipe.ShowHint)
            {
                userRecipe.ShowHint = true;
                UserRecipeDao.Save(userRecipe);
            }
        }

        /// <summary>
        /// Locked recipes earn 0, with no environment bonus. Otherwise the coin is the base
        /// ServeCoin times the rating multiplier, also times ShinyCoinMultiplier when shiny,
        /// truncated to int, plus the environment bonus. Example: ServeCoin 100 and multiplier 1.5
        /// give 150, or 300 when shiny with a multiplier of 2. A UserRecipe with a non-null
        /// CurrentRecipeRating is required.
        /// </summary>
        public int GetRecipeServeCoin(int recipeId, bool shiny)
        {
            var userRecipe = GetUserRecipe(recipeId);
            if (!userRecipe.IsUnlocked)
            {
                return 0;
            }
            var serveCoin = 0;
            if (shiny)
            {
                serveCoin = (int)(userRecipe.Recipe.ServeCoin * userRecipe.CurrentRecipeRating.ServeCoinMultiplier * GetGeneralConfig("ShinyCoinMultiplier"));
            }
            else
            {
                serveCoin = (int)(userRecipe.Recipe.ServeCoin * userRecipe.CurrentRecipeRating.ServeCoinMultiplier);
            }
            // customization
            serveCoin += GetEnvironmentBonus(userRecipe);
            return serveCoin;
        }

        /// <summary>
        /// Computes the coin through GetRecipeServeCoin and passes it to EarnCoin, so a locked
        /// recipe adds 0.
        /// </summary>
        public void ServeUserRecipe(UserRecipe userRecipe, bool shiny)
        {
            var serveCoin = GetRecipeServeCoin(userRecipe.RecipeId, shiny);
            EarnCoin(serveCoin);
        }

        /// <summary>
        /// Sums customization bonuses: the general "ServeCoin" bonus with id 0, a "TagServeCoin"
        /// bonus for each tag id, and "EventServeCoin" only for event recipes (EventId &gt; 0).
        /// Each term is cast to int on its own, so fractions drop per term; for example, 1.5 + 1.5
        /// gives 2, not 3.
        /// </summary>
        public int GetEnvironmentBonus(UserRecipe userRecipe)
        {
            int serveCoin = 0;
            // add coin for general
            serveCoin += (int)GetCustomizationBonus("ServeCoin", 0);
            // add coin for dish
            foreach (var tag in userRecipe.TagList)
            {
                serveCoin += (int)GetCustomizationBonus("TagServeCoin", tag.TagId);
            }
            if (userRecipe.Recipe.EventId > 0)
            {
                serveCoin += (int)GetCustomizationBonus("EventServeCoin", userRecipe.Recipe.EventId);
            }
            return serveCoin;
        }

        /// <summary>
        /// Counts the unlocked user recipes belonging to the event. It relies on every cached
        /// UserRecipe having a non-null Recipe.
        /// </summary>
        public int GetUnlockedEventDishCount(int eventId)
        {
            return UserRecipeDict.Values.Count(x => x.Recipe.EventId == eventId && x.IsUnlocked);
        }

        /// <summary>
        /// Same count as GetUnlockedEventDishCount, further limited to recipes whose
        /// ShinyDiscovered is set.
        /// </summary>
        public int GetUnlockedEventDishShinyCount(int eventId)
        {
            return UserRecipeDict.Values.Count(x => x.Recipe.EventId == eventId && x.IsUnlocked && x.ShinyDiscovered);
        }
        #endregion
    }
}
