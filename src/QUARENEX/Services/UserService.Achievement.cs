/*
 * Keeps per-user achievement records in step with the achievement catalogue: it creates missing
 * records, advances or overwrites their progress, reports finished ones to the social service and
 * pays rewards while moving a record to its next level. Progress and collection changes run under
 * _achievementLock and end with a DAO save and a refresh of UserData.HasAchievementReward. It also
 * loads the booster, buff, user buff and NPC tables on first read and caches them, creates missing
 * user buff rows, extends buff time and picks a random NPC that avoids the previous pick when it
 * can. The Check methods only walk configuration tables and log warnings when diner level gates
 * between ingredients, tools, recipes, event pools and event quests do not line up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Models;
using QUARENEX.Business;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Returns the first record matching both type and the record's own Level, or null. That
        /// Level starts at 0 and grows by one for each collected reward, so it is one below the
        /// level of the linked Achievement.
        /// </summary>
        public UserAchievement GetUserAchievement(string achievementType, int level)
        {
            return UserAchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Level == level);
        }

        /// <summary>
        /// Makes sure each achievement type with a level-1 catalogue entry has a user record, then
        /// resyncs the charity total and every count-based type from current ownership.
        /// </summary>
        public void InitUserAchievement()
        {
            foreach (var achievement in AchievementList.Where(x => x.Level == 1))
            {
                // Matches on type only, so an existing record at any level is kept and no
                // duplicate is made.
                var userAchievement = UserAchievementList.FirstOrDefault(x => x.AchievementType == achievement.AchievementType);
                if (userAchievement == null)
                {
                    userAchievement = new UserAchievement()
                    {
                        AchievementType = achievement.AchievementType,
                        Level = 0,
                        Amount = 0,
                        SocialAchievementSubmitted = false,
                    };

                    // A new record is saved before it joins the cached list. It is linked to the
                    // level-1 entry, so UpdateAchievementAmount, which filters on
                    // Achievement.AchievementType, can find it.
                    UserAchievementDao.Create(userAchievement);
                    UserAchievementList.Add(userAchievement);
                    userAchievement.Achievement = achievement;
                }

                // The charity amount is the sum of TriggerCount over user trigger events whose
                // event has NpcId 4 and a positive RewardTriggerCount. For example, counts 2 and 3
                // give 5. It is set directly, with no cap and no social report here.
                if (userAchievement.AchievementType == "CharityEvent")
                {
                    userAchievement.Amount = UserTriggerEventDict.Values.Where(x => x.TriggerEvent.NpcId == 4
                        && x.TriggerEvent.RewardTriggerCount > 0).Sum(x => x.TriggerCount);
                    UserAchievementDao.Save(userAchievement);
                }
            }
            // Count-based types get absolute owned or unlocked totals rather than increments. The
            // switch in UpdateAchievementAmount assigns these totals instead of adding them.
            UpdateAchievementAmount("PlayerCustomization", GetOwnedPlayerCustomizationCount());
            UpdateAchievementAmount("DecorationHoliday", GetOwnedDecorationCount("Holiday"));
            UpdateAchievementAmount("DecorationFrance", GetOwnedDecorationCount("France"));
            UpdateAchievementAmount("DecorationItaly", GetOwnedDecorationCount("Italy"));
            UpdateAchievementAmount("DecorationAmerica", GetOwnedDecorationCount("America"));
            UpdateAchievementAmount("DecorationChinese", GetOwnedDecorationCount("Chinese"));
            UpdateAchievementAmount("DecorationJapan", GetOwnedDecorationCount("Japan"));
            UpdateAchievementAmount("DecorationUK", GetOwnedDecorationCount("UK"));
            UpdateAchievementAmount("EventDishPastry", GetUnlockedEventDishCount(EventId.Pastry));
            UpdateAchievementAmount("EventDishSpooky", GetUnlockedEventDishCount(EventId.Spooky));
            UpdateAchievementAmount("EventDishAutumn", GetUnlockedEventDishCount(EventId.Autumn));
            UpdateAchievementAmount("EventDishFrosty", GetUnlockedEventDishCount(EventId.Frosty));
            UpdateAchievementAmount("EventDishShinyPastry", GetUnlockedEventDishShinyCount(EventId.Pastry));
            UpdateAchievementAmount("EventDishShinySpooky", GetUnlockedEventDishShinyCount(EventId.Spooky));
            UpdateAchievementAmount("EventDishShinyAutumn", GetUnlockedEventDishShinyCount(EventId.Autumn));
            UpdateAchievementAmount("EventDishShinyFrosty", GetUnlockedEventDishShinyCount(EventId.Frosty));
        }

        /// <summary>
        /// Finds the record through its linked Achievement's type and does nothing when there is
        /// none. The amount argument is a total for count-based types, is ignored for CharityEvent
        /// and is an increment for all other types, which is why it defaults to 1.
        /// </summary>
        public void UpdateAchievementAmount(string achievementType, int amount = 1)
        {
            lock (_achievementLock)
            {
                var userAchievement = UserAchievementList.FirstOrDefault(x => x.Achievement.AchievementType == achievementType);
                if (userAchievement != null)
                {
                    // Count-based types store the passed total, so the stored value follows the
                    // current count even if it drops.
                    switch (achievementType)
                    {
                        case "DecorationHoliday":
                        case "DecorationFrance":
                        case "DecorationItaly":
                        case "DecorationAmerica":
                        case "DecorationChinese":
                        case "DecorationJapan":
                        case "DecorationUK":
                        case "PlayerCustomization":
                        case "EventDishPastry":
                        case "EventDishShinyPastry":
                        case "EventDishSpooky":
                        case "EventDishShinySpooky":
                        case "EventDishAutumn":
                        case "EventDishShinyAutumn":
                        case "EventDishFrosty":
                        case "EventDishShinyFrosty":
                            // The social report fires only when the value crosses from below the
                            // target to at or above it. Unlike the incremental path, the value is
                            // not capped. For example, with target 10, stored 8 and new count 11,
                            // the record stores 11 and reports.
                            if (userAchievement.Amount < userAchievement.Achievement.Amount)
                            {
                                userAchievement.Amount = amount;
                                if (userAchievement.Amount >= userAchievement.Achievement.Amount)
                                {
                                    CheckReportSocialAchievement(userAchievement);
                                }
                            }
                            else
                            {
                                userAchievement.Amount = amount;
                            }
                            UserAchievementDao.Save(userAchievement);
                            UpdateHasAchievementReward();
                            return;
                        // Recomputes the same NPC 4 trigger sum as InitUserAchievement. It reports
                        // whenever the total reaches the target; the submitted flag stops repeat
                        // reports.
                        case "CharityEvent":
                            var total = UserTriggerEventDict.Values.Where(x => x.TriggerEvent.NpcId == 4
                                && x.TriggerEvent.RewardTriggerCount > 0).Sum(x => x.TriggerCount);
                            userAchievement.Amount = total;
                            if (userAchievement.Amount >= userAchievement.Achievement.Amount)
                            {
                                CheckReportSocialAchievement(userAchievement);
                            }
                            UserAchievementDao.Save(userAchievement);
                            UpdateHasAchievementReward();
                            return;
                    }

                    // All other types are incremental: the value is added and capped at the
                    // target. With target 10 and stored 8, an amount of 5 gives 13, so 10 is
                    // stored and reported; an amount of 1 stores 9.
                    if (userAchievement.Amount < userAchievement.Achievement.Amount)
                    {
                        var nextAmount = userAchievement.Amount + amount;
                        if (nextAmount >= userAchievement.Achievement.Amount)
                        {
                            userAchievement.Amount = userAchievement.Achievement.Amount;
                            CheckReportSocialAchievement(userAchievement);
                        }
                        else
                        {
                            userAchievement.Amount = nextAmount;
                        }
                        UserAchievementDao.Save(userAchievement);
                        UpdateHasAchievementReward();
                    }
                    else
                    {
                        // The record is already at target, so nothing is saved. The report is
                        // still retried, so a report that failed or was skipped before the social
                        // service was ready gets another chance on the next progress event.
                        CheckReportSocialAchievement(userAchievement);
                    }
                }
            }
        }

        /// <summary>
        /// Reports at most once per level. The flag takes the result of ReportAchievementProgress
        /// at 100 percent, so a false result leaves the report open for a later retry. The record
        /// is saved only when a report was attempted, and a report needs an initialised service and
        /// a non-empty Google Play id.
        /// </summary>
        private void CheckReportSocialAchievement(UserAchievement userAchievement)
        {
            if (userAchievement.SocialAchievementSubmitted)
            {
                return;
            }

            if (SocialService != null && SocialService.Inited && !string.IsNullOrEmpty(userAchievement.Achievement.GooglePlayAchievementId))
            {
                userAchievement.SocialAchievementSubmitted = SocialService.ReportAchievementProgress(userAchievement.Achievement.GooglePlayAchievementId, 100f);
                UserAchievementDao.Save(userAchievement);
            }
        }

        /// <summary>
        /// A reward is due when progress has reached the target and the record's Level is still
        /// below its linked Achievement's Level. A record at level 0 linked to level 1 qualifies
        /// once its Amount reaches the target. A missing link logs a warning and counts as not
        /// collectible.
        /// </summary>
        public bool CanCollectUserAchievementReward(UserAchievement userAchievement)
        {
            if (userAchievement.Achievement == null)
            {
                Debug.LogWarning($"no achievement for user achievement: {userAchievement.AchievementId}");
                return false;
            }
            return userAchievement.Amount >= userAchievement.Achievement.Amount && userAchievement.Level < userAchievement.Achievement.Level;
        }


        /// <summary>
        /// Pays the current reward, then relinks the record to the entry at record Level + 2, which
        /// is one above the new level, before incrementing Level. For example, level 0 linked to
        /// entry 1 pays entry 1, fetches entry 2 and becomes level 1. When the fetched entry's
        /// Level equals the new record Level, the flag and amount are left as they are, and the
        /// Level check in CanCollectUserAchievementReward then blocks further collection.
        /// </summary>
        public void CollectUserAchievementReward(UserAchievement userAchievement)
        {
            lock (_achievementLock)
            {
                EarnCurrency(userAchievement.Achievement.RewardCurrencyType, userAchievement.Achievement.RewardCurrencyAmount);
                userAchievement.Achievement = GetAchievement(userAchievement.Achievement.AchievementType, userAchievement.Level + 2);
                userAchievement.Level++;
                if (userAchievement.Achievement.Level != userAchievement.Level)
                {
                    // A new target level needs its own social report, so the submitted flag is
                    // cleared.
                    userAchievement.SocialAchievementSubmitted = false;
                    // Count-based and charity amounts mirror running totals, so they carry over to
                    // the next level. Incremental types restart from 0.
                    switch (userAchievement.AchievementType)
                    {
                        case "DecorationHoliday":
                        case "DecorationFrance":
                        case "DecorationItaly":
                        case "DecorationAmerica":
                        case "DecorationChinese":
                        case "DecorationJapan":
                        case "DecorationUK":
                        case "PlayerCustomization":
                        case "CharityEvent":
                        case "EventDishPastry":
                        case "EventDishShinyPastry":
                        case "EventDishSpooky":
                        case "EventDishShinySpooky":
                        case "EventDishAutumn":
                        case "EventDishShinyAutumn":
                        case "EventDishFrosty":
                        case "EventDishShinyFrosty":
                            break;
                        default:
                            userAchievement.Amount = 0;
                            break;
                    }
                }
                UserAchievementDao.Save(userAchievement);
                UpdateHasAchievementReward();
            }
        }

        /// <summary>
        /// Rescans every record. Each save in this partial is followed by this call, so any change
        /// to Amount, Level or Achievement should also call it to keep the flag current.
        /// </summary>
        public void UpdateHasAchievementReward()
        {
            UserData.HasAchievementReward = UserAchievementList.Any(x => CanCollectUserAchievementReward(x));
        }

        /// <summary>
        /// Loaded from BoosterDao on first read and cached in _BoosterList. Later reads return the
        /// same list without going back to the DAO.
        /// </summary>
        [Preload]
        public List<Booster> BoosterList
        {
            get
            {
                if (_BoosterList == null)
                {
                    _BoosterList = BoosterDao.GetAll().ToList();
                }
                return _BoosterList;
            }
        }

        /// <summary>
        /// Returns the first booster with that id, or null.
        /// </summary>
        public Booster GetBooster(int BoosterId)
        {
            return BoosterList.FirstOrDefault(x => x.BoosterId == BoosterId);
        }

        /// <summary>
        /// Cached the same way as BoosterList; GetBuff and UserBuffList depend on it.
        /// </summary>
        [Preload]
        public List<Buff> BuffList
        {
            get
            {
                if (_BuffList == null)
                {
                    _BuffList = BuffDao.GetAll().ToList();
                }
                return _BuffList;
            }
        }

        public Buff GetBuff(int buffId)
        {
            return BuffList.FirstOrDefault(x => x.BuffId == buffId);
        }


        /// <summary>
        /// On first load, each user buff is linked to its definition through GetBuff, which loads
        /// BuffList first. A BuffId with no definition leaves Buff null.
        /// </summary>
        [Preload]
        public List<UserBuff> UserBuffList
        {
            get
            {
                if (_UserBuffList == null)
                {
                    _UserBuffList = UserBuffDao.GetAll().ToList();
                    foreach (var userBuff in _UserBuffList)
                    {
                        userBuff.Buff = GetBuff(userBuff.BuffId);
                    }
                }
                return _UserBuffList;
            }
        }


        /// <summary>
        /// Returns null for a buff without a user row. UpdateBuff relies on the row existing.
        /// </summary>
        public UserBuff GetUserBuff(int buffId)
        {
            return UserBuffList.FirstOrDefault(x => x.BuffId == buffId);
        }


        /// <summary>
        /// Creates a zero-amount, zero-time row for each buff definition that has none, saving it
        /// before adding it to the cached list. Existing rows are untouched, so repeat calls create
        /// nothing new.
        /// </summary>
        public void InitUserBuff()
        {
            foreach (var buff in BuffList)
            {
                var userBuff = GetUserBuff(buff.BuffId);
                if (userBuff == null)
                {
                    userBuff = new UserBuff()
                    {
                        BuffId = buff.BuffId,
                        BuffAmount = 0,
                        RemainTime = 0,
                    };

                    UserBuffDao.Create(userBuff);
                    UserBuffList.Add(userBuff);
                    userBuff.Buff = buff;
                }
            }
        }

        /// <summary>
        /// Adds duration to RemainTime under _buffLock with no null check or clamp. The row must
        /// already exist, which InitUserBuff ensures for every defined buff.
        /// </summary>
        public void UpdateBuff(int buffId, int duration)
        {
            lock (_buffLock)
            {
                var userBuff = GetUserBuff(buffId);
                userBuff.RemainTime += duration;
                UserBuffDao.Save(userBuff);
            }
        }

        /// <summary>
        /// Keyed by NpcId. ToDictionary throws if two rows share an id.
        /// </summary>
        [Preload]
        public Dictionary<int, Npc> NpcDict
        {
            get
            {
                if (_NpcDict == null)
                {
                    _NpcDict = NpcDao.GetAll().ToDictionary(x => x.NpcId);
                }
                return _NpcDict;
            }
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public Npc GetNpc(int NpcId)
        {
            if (NpcDict.ContainsKey(NpcId))
            {
                return NpcDict[NpcId];
            }
            return null;
        }

        /// <summary>
        /// Candidates must be unlocked at the current diner level and have an available event.
        /// Ordering by a fresh SecureRandom.value per element shuffles them. The first query
        /// excludes _previousNpcId. If that NPC was the only candidate, the second query allows it.
        /// With no candidates at all, the result is null.
        /// </summary>
        public Npc GetRandomNpc()
        {
            var npc = NpcDict.Values.Where(x => x.NpcId != _previousNpcId && x.UnlockDinerLevel <= UserData.DinerLevel && HasAvailableEvent(x.NpcId)).OrderBy(x => SecureRandom.value).FirstOrDefault();
            if (npc != null)
            {
                _previousNpcId = npc.NpcId;
                return npc;
            }
            return NpcDict.Values.Where(x => x.UnlockDinerLevel <= UserData.DinerLevel && HasAvailableEvent(x.NpcId)).OrderBy(x => SecureRandom.value).FirstOrDefault();
            
        }

        /// <summary>
        /// For each diner level from 1 to DinerLevelDict.Count and each distinct ingredient group,
        /// groups with an ingredient still locked at that level, or with any event ingredient, are
        /// skipped. For each unlocked tool that has some recipe for the group but none with EventId
        /// 0, a warning is logged. Nothing is changed.
        /// </summary>
        public void CheckEventDish()
        {
            for (var dinerLevel = 1; dinerLevel <= DinerLevelDict.Count; dinerLevel++)
            {
                foreach (int ingredientGroup in IngredientGroupConfigList.Select(x => x.IngredientGroup).Distinct())
                {
                    var ingredientGroupConfigList = GetIngredientGroupConfigList(ingredientGroup);
                    // Ingredients are judged by their level-1 entry.
                    if (ingredientGroupConfigList.Any(x => GetIngredient(x.IngredientType, 1).UnlockDinerLevel > dinerLevel))
                    {
                        continue;
                    }

                    if (ingredientGroupConfigList.Any(x => GetIngredient(x.IngredientType, 1).EventId > 0))
                    {
                        continue;
                    }
                    foreach (var tool in ToolDict.Values.Where(x => x.UnlockDinerLevel <= dinerLevel))
                    {
                        if (!RecipeDict.Values.Any(x => x.ToolType == tool.ToolType 
                                                        && x.IngredientGroup == ingredientGroup 
                                                        && x.UnlockDinerLevel <= dinerLevel))
                        {
                            continue;
                        }

                        if (!RecipeDict.Values.Any(x => x.EventId == 0
                                                        && x.ToolType == tool.ToolType 
                                                        && x.IngredientGroup == ingredientGroup 
                                                        && x.UnlockDinerLevel <= dinerLevel))
                        {
                            Debug.LogWarning("Level " + dinerLevel + " Tool " + tool.ToolType + " ingredient group " + ingredientGroup + " no normal recipe!");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each event recipe pool entry, warns when either the recipe or the earliest tool of
        /// its tool type unlocks later than the pool entry itself.
        /// </summary>
        public void CheckEventRecipePool()
        {
            foreach (var eventRecipePool in EventRecipePoolList)
            {
                var recipe = GetRecipe(eventRecipePool.RecipeId);
                if (recipe.UnlockDinerLevel > eventRecipePool.UnlockDinerLevel)
                {
                    Debug.LogWarning("EventRecipePool wrong UnlockDinerLevel: RecipeId " + eventRecipePool.RecipeId + " UnlockDinerLevel " + eventRecipePool.UnlockDinerLevel);
                }
                // Ordering by UnlockDinerLevel and taking the first gives the lowest unlock level
                // among tools sharing the type.
                var tool = ToolDict.Values.Where(x => x.ToolType == recipe.ToolType).OrderBy(x => x.UnlockDinerLevel).FirstOrDefault();
                if (tool.UnlockDinerLevel > eventRecipePool.UnlockDinerLevel)
                {
                    Debug.LogWarning("EventRecipePool wrong UnlockDinerLevel: RecipeId " + eventRecipePool.RecipeId + " UnlockDinerLevel " + eventRecipePool.UnlockDinerLevel + ", tool UnlockDinerLevel " + tool.UnlockDinerLevel);
                }
            }
        }

        /// <summary>
        /// Makes three log-only passes: EventDish challenges, EventPoolDish challenges and
        /// tag-based challenges. Each is measured against the unlock level of its event quest.
        /// </summary>
        public void CheckEventQuest()
        {
            foreach (string toolType in ToolDict.Values.Select(x => x.ToolType).Distinct())
            {
                // Picks, per tool type, the challenge whose quest unlocks earliest. First throws
                // when a tool type has no such challenge.
                var eventChallengeRecipe = EventChallengeRecipeList.Where(x => x.ChefChallengeType == "EventDish" 
                                                                       && x.ToolType == toolType).OrderBy(x => GetEventQuest(x.EventQuestId).UnlockDinerLevel)
                                                            .First();
                // Passes when any recipe with EventId above 0 unlocks at or before that quest's
                // level.
                if (!RecipeDict.Values.Any(x => x.EventId > 0 
                                                && x.UnlockDinerLevel <= GetEventQuest(eventChallengeRecipe.EventQuestId).UnlockDinerLevel))
                {
                    Debug.LogWarning("EventQuestId " + eventChallengeRecipe.EventQuestId + " Slot " + eventChallengeRecipe.Slot + " ToolType " + toolType + " no EventDish found at level " + GetEventQuest(eventChallengeRecipe.EventQuestId).UnlockDinerLevel);
                }
            }

            foreach (string toolType in ToolDict.Values.Select(x => x.ToolType).Distinct())
            {
                var eventChallengeRecipe = EventChallengeRecipeList.Where(x => x.ChefChallengeType == "EventPoolDish" 
                                                                       && x.ToolType == toolType).OrderBy(x => GetEventQuest(x.EventQuestId).UnlockDinerLevel)
                                                            .First();
                // Passes when a pool entry for a recipe of this tool type unlocks at or before the
                // quest's level.
                if (!EventRecipePoolList.Any(x => GetRecipe(x.RecipeId).ToolType == toolType && x.UnlockDinerLevel <= GetEventQuest(eventChallengeRecipe.EventQuestId).UnlockDinerLevel))
                {
                    Debug.LogWarning("EventQuestId " + eventChallengeRecipe.EventQuestId + " Slot " + eventChallengeRecipe.Slot + " ToolType " + toolType + " no EventPoolDish found at level " + GetEventQuest(eventChallengeRecipe.EventQuestId).UnlockDinerLevel);
                }
            }

            // Region tags are checked against EventRegionDish challenges and all other tags
            // against EventIngredientDish challenges. The "no recipe" warning fires only when the
            // tag is already unlocked by the quest level but no user recipe with that tool and tag
            // is. Matches come from UserRecipeDict.
            foreach (var eventTagPool in EventTagPoolList)
            {
                if (GetTag(eventTagPool.TagId).TagType == "Region")
                {
                    foreach (var eventChallengeRecipe in EventChallengeRecipeList.Where(x => x.ChefChallengeType == "EventRegionDish"))
                    {
                        var eventQuest = GetEventQuest(eventChallengeRecipe.EventQuestId);
                        // The tool's unlock level is read from its level-0 entry, and only when a
                        // tool type is set.
                        if (!string.IsNullOrEmpty(eventChallengeRecipe.ToolType) && GetTool(eventChallengeRecipe.ToolType, 0).UnlockDinerLevel > eventQuest.UnlockDinerLevel)
                        {
                            Debug.LogWarning("EventQuestId " + eventQuest.EventQuestId + "Tool UnlockDinerLevel > EventQuest UnlockDinerLevel");
                        }
                        if (eventChallengeRecipe.ToolType == string.Empty)
                        {
                            Debug.LogWarning("EventQuestId " + eventQuest.EventQuestId + " Slot " + eventChallengeRecipe.Slot + " " + GetOtherText("TagName", eventTagPool.TagId) + " EventRegionDish no ToolType");
                        }
                        if (!UserRecipeDict.Values.Any(x => x.Recipe.ToolType == eventChallengeRecipe.ToolType
                                                            && x.TagList.Any(y => y.TagId == eventTagPool.TagId)
                                                            && x.Recipe.UnlockDinerLevel <= eventQuest.UnlockDinerLevel)
                            && eventTagPool.UnlockDinerLevel <= eventQuest.UnlockDinerLevel)
                        {
                            Debug.LogWarning("EventQuestId " + eventQuest.EventQuestId + " Slot " + eventChallengeRecipe.Slot + " " + GetOtherText("TagName", eventTagPool.TagId) + " EventRegionDish no recipe found");
                        }
                    }
                }
                else
                {
                    foreach (var eventChallengeRecipe in EventChallengeRecipeList.Where(x => x.ChefChallengeType == "EventIngredientDish"))
                    {
                        var eventQuest = GetEventQuest(eventChallengeRecipe.EventQuestId);
                        // Challenges whose quest cannot be found are logged and skipped.
                        if (eventQuest == null)
                        {
                            Debug.LogWarning("EventQuestId " + eventChallengeRecipe.EventQuestId + " not found!");
                            continue;
                        }
                        if (!string.IsNullOrEmpty(eventChallengeRecipe.ToolType) && GetTool(eventChallengeRecipe.ToolType, 0).UnlockDinerLevel > eventQuest.UnlockDinerLevel)
                        {
                            Debug.LogWarning("EventQuestId " + eventQuest.EventQuestId + "Tool UnlockDinerLevel > EventQuest UnlockDinerLevel");
                        }
                        // An empty ToolType in an ingredient challenge means any tool, so recipes
                        // are matched by tag alone.
                        if (eventChallengeRecipe.ToolType == string.Empty)
                        {
                            if (!UserRecipeDict.Values.Any(x => 
                                                               x.TagList.Any(y => y.TagId == eventTagPool.TagId)
                                                               && x.Recipe.UnlockDinerLevel <= eventQuest.UnlockDinerLevel)
                                && eventTagPool.UnlockDinerLevel <= eventQuest.UnlockDinerLevel)
                            {
                                Debug.LogWarning("EventQuestId " + eventQuest.EventQuestId + " Slot " + eventChallengeRecipe.Slot + " " + GetOtherText("TagName", eventTagPool.TagId) + " EventIngredientDish no recipe found");
                            }

                        }
                        else if (!UserRecipeDict.Values.Any(x => x.Recipe.ToolType == eventChallengeRecipe.ToolType
                                                                 && x.TagList.Any(y => y.TagId == eventTagPool.TagId)
                                                                 && x.Recipe.UnlockDinerLevel <= eventQuest.UnlockDinerLevel)
                            && eventTagPool.UnlockDinerLevel <= eventQuest.UnlockDinerLevel)
                        {
                            Debug.LogWarning("EventQuestId " + eventQuest.EventQuestId + " Slot " + eventChallengeRecipe.Slot + " " + GetOtherText("TagName", eventTagPool.TagId) + " EventIngredientDish  no recipe found");
                        }
                    }
                }
            }
        }
    }
}
