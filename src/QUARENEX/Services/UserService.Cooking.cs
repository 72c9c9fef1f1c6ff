/*
 * Turns a finished cook spot into dishes by a recipe draw, and also holds lazily loaded lookups
 * for magic powder effects, rewards, invite rewards and ingredients. CollectUserCookSpot runs
 * under _cookLock and loops once per dish. Each pass first resets an exhausted recipe pool, then
 * draws a recipe, updates flavour value or gem steps, and handles the refund, shiny and challenge
 * side effects. After the loop the spot is cleared, saved and the unit of work committed. The
 * Preload properties load each table on first access and keep it in a backing field, so later
 * calls see the same list or dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Returns one GachaRecipeData per dish actually drawn, so the list can be shorter than the
        /// dish count when no recipe matches. The whole collect holds _cookLock, so two collects
        /// cannot interleave updates to recipe counters, the shiny countdown or stats.
        /// </summary>
        public List<GachaRecipeData> CollectUserCookSpot(Business.UserCookSpot userCookSpot)
        {
            lock (_cookLock)
            {
                var recipeList = new List<GachaRecipeData>();

                var userTool = GetUserTool(userCookSpot.ToolId);
                var ingredient1 = GetIngredient(userCookSpot.Ingredient1Id);
                var ingredient2 = GetIngredient(userCookSpot.Ingredient2Id);
                var ingredientGroup = GetIngredientGroup(ingredient1, ingredient2);

                // The limit comes from the tool and the first ingredient's rarity, and the
                // condition calls GetDishCount again on every pass. Each pass yields at most one
                // dish.
                for (var i = 0; i < GetDishCount(userTool.Tool, ingredient1.Rarity); i++)
                {
                    var result = new GachaRecipeData();

                    // The first ingredient's event takes priority over the second's. The selection
                    // below uses the same priority and filters, so the pool that gets reset is the
                    // pool that gets drawn from. The reset must run before the draw, or an
                    // exhausted pool would match nothing.
                    if (ingredient1.EventId > 0)
                    {
                        CheckResetRecipePoolGachaCountByEventId(userTool.Tool.ToolType, ingredientGroup, ingredient1.EventId);
                    }
                    else if (ingredient2.EventId > 0)
                    {
                        CheckResetRecipePoolGachaCountByEventId(userTool.Tool.ToolType, ingredientGroup, ingredient2.EventId);
                    }
                    else
                    {
                        CheckResetRecipePoolGachaCount(userTool.Tool.ToolType, ingredientGroup);
                    }

                    Business.UserRecipe userRecipe = null;

                    // This is recounted on every pass, so a recipe unlocked earlier in the same
                    // collect counts toward the limit.
                    var uniqueCount = UserRecipeDict.Values.Count(x => x.IsUnlocked);
                    var initUnlockCount = (int) GetGeneralConfig("InitUniqueRecipeCount");

                    // While fewer recipes are unlocked than InitUniqueRecipeCount, the draw
                    // prefers a random locked, non-event recipe of this ingredient group at or
                    // below the diner level, ignoring pool counters. If none exists, userRecipe
                    // stays null and the pool draw below takes over.
                    if (uniqueCount < initUnlockCount)
                    {
                        Debug.Log(string.Format("unique recipe count: {0}/{1}", uniqueCount, initUnlockCount));
                        userRecipe = UserRecipeDict.Values.Where(x => !x.IsUnlocked && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.EventId == 0).OrderBy(x => SecureRandom.value).FirstOrDefault();
                    }

                    if (userRecipe == null)
                    {
                        // Pool draw: among recipes that have not yet reached
                        // RecipePoolMaxGachaCount in the current cycle, ordering by a random key
                        // and taking the first picks one candidate uniformly. The event filter is
                        // the ingredient's event, or non-event plus the active server event, or
                        // non-event only.
                        if (ingredient1.EventId > 0)
                        {
                            userRecipe = UserRecipeDict.Values.Where(x => x.RecipePoolGachaCount < RecipePoolMaxGachaCount && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == userTool.Tool.ToolType && x.Recipe.EventId == ingredient1.EventId).OrderBy(x => SecureRandom.value).FirstOrDefault();
                        }
                        else if (ingredient2.EventId > 0)
                        {
                            userRecipe = UserRecipeDict.Values.Where(x => x.RecipePoolGachaCount < RecipePoolMaxGachaCount && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == userTool.Tool.ToolType && x.Recipe.EventId == ingredient2.EventId).OrderBy(x => SecureRandom.value).FirstOrDefault();
                        }
                        else if (HasServerEvent())
                        {
                            userRecipe = UserRecipeDict.Values.Where(x => x.RecipePoolGachaCount < RecipePoolMaxGachaCount && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == userTool.Tool.ToolType && (x.Recipe.EventId == 0 || x.Recipe.EventId == UserData.ServerEventId)).OrderBy(x => SecureRandom.value).FirstOrDefault();
                        }
                        else
                        {
                            userRecipe = UserRecipeDict.Values.Where(x => x.RecipePoolGachaCount < RecipePoolMaxGachaCount && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == userTool.Tool.ToolType && x.Recipe.EventId == 0).OrderBy(x => SecureRandom.value).FirstOrDefault();
                        }
                    }

                    // If no recipe matched, this logs and skips the dish, so the spot is still
                    // reset and committed below.
                    if (userRecipe == null)
                    {
                        Debug.LogWarning(string.Format("no recipe found with ingredient group {0} rarity {1} tool {2} diner level {3} with available RecipePoolGachaCount", ingredientGroup, 1, userTool.Tool.ToolId, UserData.DinerLevel));
                        continue;
                    }

                    // GachaCount is the lifetime draw total, while RecipePoolGachaCount counts
                    // draws in the current pool cycle and is zeroed by the reset methods.
                    userRecipe.GachaCount++;
                    userRecipe.RecipePoolGachaCount++;
                    Models.UserRecipeDao.Save(userRecipe);

                    if (userCookSpot.WithMagicPowder)
                    {
                        // Rolled only when the spot was started with magic powder. Otherwise
                        // MagicPowderEffect stays null and every effect check below is false.
                        result.MagicPowderEffect = GetRandomMagicPowderEffect();
                    }

                    // Captured before the shiny countdown below, because a ShinyDish effect both
                    // skips the decrement and forces the dish to be shiny.
                    var keepShiny = result.MagicPowderEffect != null && result.MagicPowderEffect.EffectType == "ShinyDish";

                    result.UserRecipe = userRecipe;

                    TrackStats("cook_result", userRecipe.RecipeId.ToString(), string.Empty, string.Empty);

                    // First draw of a locked recipe: it is marked new and unlocked at rating 1 and
                    // saved before UpdateRecipeRating runs. It also adds 1 to the achievement for
                    // its tool type.
                    if (!userRecipe.IsUnlocked)
                    {
                        result.IsNew = true;

                        userRecipe.ShowHint = true;
                        userRecipe.IsUnlocked = true;
                        userRecipe.Rating = 1;
                        Models.UserRecipeDao.Save(userRecipe);

                        UpdateRecipeRating(userRecipe);

                        // Tool types other than these six give no per-tool achievement.
                        switch (userRecipe.Recipe.ToolType)
                        {
                            case "Pan":
                                UpdateAchievementAmount("NewPanDish", 1);
                                break;
                            case "Pot":
                                UpdateAchievementAmount("NewPotDish", 1);
                                break;
                            case "Oven":
                                UpdateAchievementAmount("NewOvenDish", 1);
                                break;
                            case "Grill":
                                UpdateAchievementAmount("NewGrillDish", 1);
                                break;
                            case "Fryer":
                                UpdateAchievementAmount("NewFryerDish", 1);
                                break;
                            case "Fridge":
                                UpdateAchievementAmount("NewFridgeDish", 1);
                                break;
                        }
                    }

                    // A recipe with another rating ahead earns flavour value. A recipe already at
                    // the top rating earns one gem step instead.
                    if (userRecipe.NextRecipeRating != null)
                    {
                        // Both ingredients contribute their GachaFVGain. The bonus adds at least 1
                        // whenever any buff applies. For example, a base of 10 with rate 0.15
                        // gives 10 + max(1, 1) = 11, and rate 0.05 truncates 0.5 to 0, which the
                        // max lifts to 1, so the result is also 11.
                        var fvGain = ingredient1.GachaFVGain + ingredient2.GachaFVGain;
                        var bonusRate = GetPlayerSkillToolFVBuff(userRecipe.Recipe.ToolType);

                        // The event buff is added only for event recipes. The tool buff always
                        // applies.
                        if (userRecipe.Recipe.EventId > 0)
                        {
                            bonusRate += GetPlayerSkillEventFVBuff();
                        }

                        if (result.MagicPowderEffect != null && result.MagicPowderEffect.EffectType == "FVBuff")
                        {
                            Debug.Log(string.Format("magic powder fv buff: {0}", result.MagicPowderEffect.Amount));
                            bonusRate += (float) result.MagicPowderEffect.Amount;
                        }

                        if (bonusRate > 0)
                            fvGain += Math.Max(1, (int) (fvGain * bonusRate));

                        // The From and To values show progress inside the current rating band. For
                        // example, FV 130 between a current RequireFV of 100 and a next RequireFV
                        // of 200 gives 30/100. The From values are taken before EarnFV changes FV
                        // and possibly Rating.
                        result.FromFV = userRecipe.FV;
                        result.FromRating = userRecipe.Rating;
                        result.FromNumerator = userRecipe.FV - userRecipe.CurrentRecipeRating.RequireFV;
                        result.FromDenominator = userRecipe.NextRecipeRating.RequireFV - userRecipe.CurrentRecipeRating.RequireFV;

                        EarnFV(userRecipe, fvGain);

                        result.ToFV = userRecipe.FV;
                        result.ToRating = userRecipe.Rating;
                        // EarnFV may have raised the recipe to the top rating, so NextRecipeRating
                        // is checked again.
                        if (userRecipe.NextRecipeRating != null)
                        {
                            result.ToNumerator = userRecipe.FV - userRecipe.CurrentRecipeRating.RequireFV;
                            result.ToDenominator = userRecipe.NextRecipeRating.RequireFV - userRecipe.CurrentRecipeRating.RequireFV;
                        }
                        else
                        {
                            // max rating

                            var lastRecipeRating = GetRecipeRating(userRecipe.Rating - 1);

                            // At the top rating the bar is shown full. Numerator and denominator
                            // both equal the span between the current rating's RequireFV and that
                            // of the rating below it, from GetRecipeRating(Rating - 1).
                            result.ToDenominator = result.ToNumerator = userRecipe.CurrentRecipeRating.RequireFV - lastRecipeRating.RequireFV;
                        }
                    }
                    else
                    {
                        // Gem-step progress is read before and after EarnGemStep, and the rating
                        // is reported unchanged.
                        result.FromNumerator = userRecipe.GemStep;
                        result.FromDenominator = userRecipe.Recipe.RequireGemStep;

                        EarnGemStep(userRecipe, 1);

                        result.ToNumerator = userRecipe.GemStep;
                        result.ToDenominator = userRecipe.Recipe.RequireGemStep;

                        var rating = userRecipe.Rating;
                        result.ToRating = result.FromRating = rating;

                        result.EarnGemStep = true;
                    }

                    if (result.MagicPowderEffect != null && result.MagicPowderEffect.EffectType == "RefundIngredient")
                    {
                        // With even odds, refunds the rarity-1 ingredient of the first or the
                        // second ingredient's type, one unit, credited immediately.
                        var chance = SecureRandom.value;

                        if (chance >= 0.5f)
                        {
                            result.RefundIngredientId = GetIngredient(ingredient1.IngredientType, 1).IngredientId;
                        }
                        else
                        {
                            result.RefundIngredientId = GetIngredient(ingredient2.IngredientType, 1).IngredientId;
                        }

                        EarnIngredient(result.RefundIngredientId, 1);
                    }

                    // The shiny countdown drops by one per dish unless a ShinyDish effect forced
                    // this one. For example, a count of 1 becomes 0 and this dish turns shiny.
                    if (!keepShiny)
                    {
                        UserData.NextShinyRemainCount--;
                    }

                    // When the countdown hits zero, or CheatForceShiny is set, the count is
                    // refilled from GetNextShinyRemainCount. A ShinyDish effect makes the dish
                    // shiny but leaves the count untouched.
                    if (UserData.NextShinyRemainCount == 0 || keepShiny || CheatForceShiny)
                    {
                        if (!keepShiny)
                        {
                            UserData.NextShinyRemainCount = GetNextShinyRemainCount();
                        }

                        userRecipe.ShinyDiscovered = true;
                        Models.UserRecipeDao.Save(userRecipe);

                        // shiny use to count as non-shiny too
                        UserStats.ShinyCookCount++;
                        UserStats.CookCount++;
                        Models.UserStatsDao.Save(UserStats);

                        result.IsShiny = true;

                        UpdateAchievementAmount("ShinyDish", 1);
                    }
                    else
                    {
                        UserStats.CookCount++;
                        Models.UserStatsDao.Save(UserStats);

                        result.IsShiny = false;
                    }

                    UpdateAchievementAmount("CookDish", 1);

                    // A chef challenge is checked first. The event challenge is tried only when no
                    // chef challenge took this dish, so one dish never feeds both. Progress is the
                    // number of completed chef challenge recipes.
                    result.UserChefChallengeRecipe = CheckAssignChefChallengeRecipe(userRecipe, result.IsNew, result.IsShiny, userCookSpot.WithMagicPowder);
                    result.ChefChallengeRecipeProgress = UserChefChallengeRecipeList.Count(x => x.Completed);

                    if (result.UserChefChallengeRecipe == null)
                    {
                        result.UserEventChallengeRecipe = CheckAssignEventChallengeRecipe(userRecipe, result.IsShiny, userCookSpot.WithMagicPowder);

                        if (result.UserEventChallengeRecipe != null)
                        {
                            UpdateAchievementAmount("CookEventDish", 1);
                        }
                    }

                    Debug.Log("Collect cook spot " + userCookSpot.Spot + ": recipe id " + userRecipe.RecipeId + " -  fv from " + result.FromFV + " to " + result.ToFV + ", tool id " + userCookSpot.ToolId);

                    // Only logs. The recipe is still added.
                    if (userRecipe.Recipe.ToolType != userCookSpot.Tool.ToolType)
                        Debug.LogWarning("Collected recipe wrong tool type comparing with cook spot tool type!!");

                    recipeList.Add(result);

                    // For the four handled events, a new dish passes the event's current
                    // unlocked-dish count, and a shiny dish passes its current shiny count, to the
                    // achievement instead of 1. Other event ids update nothing here.
                    if (userRecipe.Recipe.EventId > 0)
                    {
                        switch (userRecipe.Recipe.EventId)
                        {
                            case Business.EventId.Pastry:
                                if (result.IsNew)
                                {
                                    UpdateAchievementAmount("EventDishPastry", GetUnlockedEventDishCount(Business.EventId.Pastry));
                                }

                                if (result.IsShiny)
                                {
                                    UpdateAchievementAmount("EventDishShinyPastry", GetUnlockedEventDishShinyCount(Business.EventId.Pastry));
                                }
                                break;
                            case Business.EventId.Spooky:
                                if (result.IsNew)
                                {
                                    UpdateAchievementAmount("EventDishSpooky", GetUnlockedEventDishCount(Business.EventId.Spooky));
                                }

                                if (result.IsShiny)
                                {
                                    UpdateAchievementAmount("EventDishShinySpooky", GetUnlockedEventDishShinyCount(Business.EventId.Spooky));
                                }
                                break;
                            case Business.EventId.Autumn:
                                if (result.IsNew)
                                {
                                    UpdateAchievementAmount("EventDishAutumn", GetUnlockedEventDishCount(Business.EventId.Autumn));
                                }

                                if (result.IsShiny)
                                {
                                    UpdateAchievementAmount("EventDishShinyAutumn", GetUnlockedEventDishShinyCount(Business.EventId.Autumn));
                                }
                                break;
                            case Business.EventId.Frosty:
                                if (result.IsNew)
                                {
                                    UpdateAchievementAmount("EventDishFrosty", GetUnlockedEventDishCount(Business.EventId.Frosty));
                                }

                                if (result.IsShiny)
                                {
                                    UpdateAchievementAmount("EventDishShinyFrosty", GetUnlockedEventDishShinyCount(Business.EventId.Frosty));
                                }
                                break;
                        }
                    }

                    AddLevelDishCount();
                }

                // Runs after the loop even when every pass was skipped, returning the spot to Idle
                // with no tool, ingredients or powder before it is saved.
                userCookSpot.Tool = null;
                userCookSpot.ToolId = 0;

                userCookSpot.Ingredient1Id = 0;
                userCookSpot.Ingredient2Id = 0;

                userCookSpot.WithMagicPowder = false;

                userCookSpot.ActionType = "Idle";
                Models.UserCookSpotDao.Save(userCookSpot);

                // Committed after all per-dish saves and the spot reset. The challenge-related
                // flags below are updated after this commit.
                CommitUnitOfWork();

                // Raised once per collect if any dish was assigned to a chef challenge.
                if (recipeList.Any(x => x.UserChefChallengeRecipe != null))
                {
                    UpdateNeedFacebookSave(true);
                }

                if (recipeList.Any(x => x.UserEventChallengeRecipe != null))
                {
                    UpdateHasCompletedEventQuest();
                }

                return recipeList;
            }
        }

        /// <summary>
        /// Zeroes the pool counters of every tool, group and diner-level eligible recipe of one
        /// event, but only when none of them can still be drawn, which starts a new cycle. If some
        /// recipe is still under RecipePoolMaxGachaCount, nothing changes.
        /// </summary>
        public void CheckResetRecipePoolGachaCountByEventId(string toolType, int ingredientGroup, int eventId)
        {
            if (!UserRecipeDict.Values.Any(x => x.RecipePoolGachaCount < RecipePoolMaxGachaCount && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == toolType && x.Recipe.EventId == eventId))
            {
                foreach (var userRecipe in UserRecipeDict.Values.Where(x => x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == toolType && x.Recipe.EventId == eventId))
                {
                    userRecipe.RecipePoolGachaCount = 0;
                    Models.UserRecipeDao.Save(userRecipe);
                }
            }
        }

        /// <summary>
        /// With the default empty toolType, it zeroes every recipe whose counter is above 0, across
        /// all pools. Otherwise it resets one tool and group pool once it is exhausted. The pool is
        /// non-event recipes, plus the server event's recipes while HasServerEvent is true,
        /// matching the selection filters in CollectUserCookSpot.
        /// </summary>
        public void CheckResetRecipePoolGachaCount(string toolType = "", int ingredientGroup = 0)
        {
            if (toolType == string.Empty)
            {
                foreach (var userRecipe in UserRecipeDict.Values.Where(x => x.RecipePoolGachaCount > 0))
                {
                    userRecipe.RecipePoolGachaCount = 0;
                    Models.UserRecipeDao.Save(userRecipe);
                }
            }
            else
            {
                if (HasServerEvent())
                {
                    if (!UserRecipeDict.Values.Any(x => x.RecipePoolGachaCount < RecipePoolMaxGachaCount && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == toolType && (x.Recipe.EventId == 0 || x.Recipe.EventId == UserData.ServerEventId)))
                    {
                        foreach (var userRecipe in UserRecipeDict.Values.Where(x => x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == toolType && (x.Recipe.EventId == 0 || x.Recipe.EventId == UserData.ServerEventId)))
                        {
                            userRecipe.RecipePoolGachaCount = 0;
                            Models.UserRecipeDao.Save(userRecipe);
                        }
                    }
                }
                else
                {
                    if (!UserRecipeDict.Values.Any(x => x.RecipePoolGachaCount < RecipePoolMaxGachaCount && x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == toolType && x.Recipe.EventId == 0))
                    {
                        foreach (var userRecipe in UserRecipeDict.Values.Where(x => x.Recipe.IngredientGroup == ingredientGroup && x.Recipe.UnlockDinerLevel <= UserData.DinerLevel && x.Recipe.ToolType == toolType && x.Recipe.EventId == 0))
                        {
                            userRecipe.RecipePoolGachaCount = 0;
                            Models.UserRecipeDao.Save(userRecipe);
                        }
                    }
                }
            }
        }

        [Models.Preload]
        public List<Business.MagicPowderEffect> MagicPowderEffectList
        {
            get
            {
                if (_MagicPowderEffectList == null)
                {
                    _MagicPowderEffectList = Models.MagicPowderEffectDao.GetAll().ToList();
                }

                return _MagicPowderEffectList;
            }
        }

        public Business.MagicPowderEffect GetMagicPowderEffect(int magicPowderEffectId)
        {
            // Returns null when no effect has this id.
            return MagicPowderEffectList.FirstOrDefault(x => x.MagicPowderEffectId == magicPowderEffectId);
        }

        /// <summary>
        /// Weighted pick: a random point is scaled by the total weight, and each effect's weight is
        /// subtracted until the point falls inside one. For example, weights 2, 3 and 5 with a
        /// random value of 0.45 give a point of 4.5. It passes the first effect, leaving 2.5, and
        /// 2.5 &lt;= 3 selects the second. An empty list returns null.
        /// </summary>
        public Business.MagicPowderEffect GetRandomMagicPowderEffect()
        {
            var sum = MagicPowderEffectList.Sum(x => x.Weight);
            var point = SecureRandom.value * sum;

            foreach (var effect in MagicPowderEffectList)
            {
                if (point <= effect.Weight)
                {
                    return effect;
                }

                point -= effect.Weight;
            }

            return null;
        }

        [Models.Preload]
        public List<Business.Reward> RewardList
        {
            get
            {
                if (_RewardList == null)
                {
                    _RewardList = Models.RewardDao.GetAll().ToList();
                }

                return _RewardList;
            }
        }

        /// <summary>
        /// Returns a new list of every reward in the group, which is empty for an unknown group.
        /// </summary>
        public List<Business.Reward> GetRewardList(int rewardGroup)
        {
            return RewardList.Where(x => x.RewardGroup == rewardGroup).ToList();
        }

        /// <summary>
        /// Grants every reward in the group. The four currency types go through EarnCurrency.
        /// Reward types not listed are ignored.
        /// </summary>
        public void EarnRewardGroup(int rewardGroup, bool addToRefund = false)
        {
            foreach (var reward in GetRewardList(rewardGroup))
            {
                switch (reward.RewardType)
                {
                    case "Coin":
                    case "Gem":
                    case "Cash":
                    case "MagicPowder":
                        EarnCurrency(reward.RewardType, reward.RewardAmount);
                        break;
                    case "Ingredient":
                        EarnIngredient(reward.RewardReferenceId, reward.RewardAmount);
                        break;
                    case "Customization":
                        var userCustomization = GetUserCustomization(reward.RewardReferenceId);
                        // With addToRefund, a customization the player already unlocked and that
                        // costs currency to unlock is recorded for refund before the unlock call
                        // repeats.
                        if (addToRefund && userCustomization.IsUnlocked && userCustomization.Customization.UnlockCurrencyAmount > 0)
                        {
                            AddToUserRefund("Customization", userCustomization.CustomizationId);
                        }

                        UnlockUserCustomization(userCustomization, true);
                        // Reward customizations are assigned immediately after unlocking.
                        AssignUserCustomization(userCustomization); // auto assign reward

                        break;
                    case "Tool":
                        var userTool = GetUserTool(reward.RewardReferenceId);
                        // Same refund rule as customizations, based on the tool's
                        // UnlockRequireAmount.
                        if (addToRefund && userTool.IsUnlocked && userTool.Tool.UnlockRequireAmount > 0)
                        {
                            AddToUserRefund("Tool", userTool.ToolId);
                        }

                        UnlockUserTool(userTool, true);
                        break;
                    case "Buff":
                        UpdateBuff(reward.RewardReferenceId, reward.RewardDuration);
                        break;
                }
            }
        }

        [Models.Preload]
        public Dictionary<int, Business.FBInviteReward> FBInviteRewardDict
        {
            get
            {
                if (_FBInviteRewardDict == null)
                {
                    // Keyed by InviteCount. ToDictionary throws if two rows share an invite count.
                    _FBInviteRewardDict = Models.FBInviteRewardDao.GetAll().ToDictionary(x => x.InviteCount);
                }

                return _FBInviteRewardDict;
            }
        }

        /// <summary>
        /// Returns null when no tier exists for this invite count.
        /// </summary>
        public Business.FBInviteReward GetFBInviteReward(int inviteCount)
        {
            if (FBInviteRewardDict.ContainsKey(inviteCount))
            {
                return FBInviteRewardDict[inviteCount];
            }

            return null;
        }

        [Models.Preload]
        public Dictionary<int, Business.UserFBInviteReward> UserFBInviteRewardDict
        {
            get
            {
                if (_UserFBInviteRewardDict == null)
                {
                    // Each user row is linked to its tier definition on load. The link is null if
                    // the tier no longer exists.
                    _UserFBInviteRewardDict = Models.UserFBInviteRewardDao.GetAll().ToDictionary(x => x.InviteCount);

                    foreach (var userInviteReward in _UserFBInviteRewardDict.Values)
                    {
                        userInviteReward.FBInviteReward = GetFBInviteReward(userInviteReward.InviteCount);
                    }
                }

                return _UserFBInviteRewardDict;
            }
        }

        public Business.UserFBInviteReward GetUserFBInviteReward(int inviteCount)
        {
            if (UserFBInviteRewardDict.ContainsKey(inviteCount))
            {
                return UserFBInviteRewardDict[inviteCount];
            }

            return null;
        }

        /// <summary>
        /// Creates a row in state None for each tier the player has no row for yet, so repeated
        /// calls add nothing new. Reading UserFBInviteRewardDict first triggers its lazy load.
        /// </summary>
        public void InitUserFBInviteReward()
        {
            foreach (var inviteReward in FBInviteRewardDict.Values)
            {
                var userInviteReward = GetUserFBInviteReward(inviteReward.InviteCount);

                if (userInviteReward == null)
                {
                    userInviteReward = new Business.UserFBInviteReward
                    {
                        InviteCount = inviteReward.InviteCount,
                        InviteState = Business.FBInviteState.None
                    };

                    Models.UserFBInviteRewardDao.Create(userInviteReward);
                    UserFBInviteRewardDict.Add(userInviteReward.InviteCount, userInviteReward);
                    userInviteReward.FBInviteReward = inviteReward;
                }
            }
        }

        /// <summary>
        /// Only a CanClaim tier is granted, with addToRefund false. It then moves to Claimed and is
        /// saved, so a second call does nothing.
        /// </summary>
        public void ClaimFBInviteReward(Business.UserFBInviteReward userFBInviteReward)
        {
            if (userFBInviteReward.InviteState == Business.FBInviteState.CanClaim)
            {
                EarnRewardGroup(userFBInviteReward.FBInviteReward.RewardGroup, false);
                userFBInviteReward.InviteState = Business.FBInviteState.Claimed;
                Models.UserFBInviteRewardDao.Save(userFBInviteReward);

                TrackStats("fbinvite_claim_{0}", UserData.DinerLevel.ToString(), userFBInviteReward.InviteCount.ToString(), string.Empty);

                var nextUserFBInviteReward = GetUserFBInviteReward(userFBInviteReward.InviteCount + 1);
                if (nextUserFBInviteReward != null && nextUserFBInviteReward.InviteState == Business.FBInviteState.CanClaim)
                {
                    nextUserFBInviteReward.InviteState = Business.FBInviteState.CanClaim;
                }

                // Recomputes the pending-reward flag after this tier left CanClaim.
                UpdateHasFBReward();
            }
        }

        /// <summary>
        /// Every tier whose invite count is at most the accepted count moves from None to CanClaim.
        /// For example, accepting 3 with tiers 1, 3 and 5 opens tiers 1 and 3. Tiers already
        /// CanClaim or Claimed are left as they are.
        /// </summary>
        public void CheckUpdateFBInviteReward(int acceptedInviteCount)
        {
            foreach (var userInviteReward in UserFBInviteRewardDict.Values.Where(x => x.InviteCount <= acceptedInviteCount))
            {
                if (userInviteReward.InviteState == Business.FBInviteState.None)
                {
                    userInviteReward.InviteState = Business.FBInviteState.CanClaim;
                    Models.UserFBInviteRewardDao.Save(userInviteReward);

                    TrackStats("fbinvite_accept_{0}", UserData.DinerLevel.ToString(), userInviteReward.InviteCount.ToString(), string.Empty);
                }
            }

            UpdateHasFBReward();
        }

        public void UpdateHasFBReward()
        {
            // True while at least one tier is waiting to be claimed.
            UserData.HasFBReward = UserFBInviteRewardDict.Values.Any(x => x.InviteState == Business.FBInviteState.CanClaim);
        }

        [Models.Preload]
        public List<Business.Ingredient> IngredientList
        {
            get
            {
                if (_IngredientList == null)
                {
                    // Loaded once and cached. Both GetIngredient overloads search this list in
                    // order.
                    _IngredientList = Models.IngredientDao.GetAll().ToList();
                }

                return _IngredientList;
            }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public Business.Ingredient GetIngredient(int ingredientId)
        {
            return IngredientList.FirstOrDefault(x => x.IngredientId == ingredientId);
        }

        /// <summary>
        /// Returns the first ingredient matching both type and rarity, or null. CollectUserCookSpot
        /// uses it with rarity 1 for refunds.
        /// </summary>
        public Business.Ingredient GetIngredient(string ingredientType, int rarity)
        {
            return IngredientList.FirstOrDefault(x => x.IngredientType == ingredientType && x.Rarity == rarity);
        }

        [Models.Preload]
        public List<Business.UserIngredient> UserIngredientList
        {
            get
            {
                if (_UserIngredientList == null)
                {
                    // On first load, each user ingredient is linked to its definition by id. The
                    // link is null if the id is unknown.
                    _UserIngredientList = Models.UserIngredientDao.GetAll().ToList();

                    foreach (var userIngredient in _UserIngredientList)
                    {
                        userIngredient.Ingredient = GetIngredient(userIngredient.IngredientId);
                    }
                }

                return _UserIngredientList;
            }
        }

        /// <summary>
        /// Returns null when the player has no row for this ingredient.
        /// </summary>
        public Business.UserIngredient GetUserIngredient(int ingredientId)
        {
            return UserIngredientList.FirstOrDefault(x => x.IngredientId == ingredientId);
        }
    }
}
