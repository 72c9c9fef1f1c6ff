/*
 * Checks loaded game configuration for inconsistencies and manages the nine per-user chef
 * challenge slots. Each Check method walks one cached configuration collection, looks up related
 * rows through other UserService lookups, and reports problems with Unity's Debug.LogWarning;
 * CheckTranslation also writes its findings to a text file. The checks report problems and do not
 * correct the data. The chef challenge part loads configuration rows and per-user slot rows from
 * their DAOs on first access and caches them in backing fields. It links each user slot to the
 * configuration row for the diner level after the current one, and InitUserChefChallengeRecipe
 * creates any missing slot records before it calls UpdateChefChallengeRecipeList, which expects a
 * record in every slot from 1 to 9.
 */
using Melsatra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using QUARENEX.Business;
using QUARENEX.Models;
using SQLite;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        //++++++++++ Load for testing begins ++++++++++
        public void CheckEventPack()
        {
            // Each event pack must hold exactly three rewards, with at most one of them a bonus
            // item (Tool, Customization or Buff). For example, three rewards of Coin, Tool and
            // Buff fail only the bonus rule.
            foreach (var eventPackConfig in EventPackConfigList)
            {
                // The store product links the pack configuration to its reward group; every reward
                // in that group counts toward the totals below.
                var storeProduct = GetStoreProduct(eventPackConfig.StoreProductId);
                var rewardList = GetRewardList(storeProduct.RewardGroup);

                // check reward count
                if (rewardList.Count != 3)
                    Debug.LogWarning("Event Pack " + storeProduct.StoreProductId + " RewardGroup " + storeProduct.RewardGroup + " wrong reward count");

                // check no more than one bonus item
                if (rewardList.Count(x => x.RewardType == "Tool" || x.RewardType == "Customization" || x.RewardType == "Buff") > 1)
                    Debug.LogWarning("Event Pack " + storeProduct.StoreProductId + " RewardGroup " + storeProduct.RewardGroup + " more than 1 bonus item");
            }
        }

        /// <summary>
        /// Accepts starter packs of two shapes only: five rewards with exactly two bonus items, or
        /// four rewards with exactly one. For example, four rewards holding Coin, Gem, Tool and
        /// Customization give a bonus count of 2, so that pack is reported.
        /// </summary>
        public void CheckStarterPack()
        {
            // check reward for a valid starter pack
            foreach (var starterPackConfig in StarterPackConfigDict.Values)
            {
                var storeProduct = GetStoreProduct(starterPackConfig.StoreProductId);
                var rewardList = GetRewardList(storeProduct.RewardGroup);

                // Bonus items are the Tool, Customization and Buff reward types, the same set
                // CheckEventPack counts.
                if (rewardList.Count == 5)
                {
                    // check reward count
                    if (rewardList.Count(x => x.RewardType == "Tool" || x.RewardType == "Customization" || x.RewardType == "Buff") != 2)
                    {
                        Debug.LogWarning("Starter Pack " + storeProduct.StoreProductId + " RewardGroup " + storeProduct.RewardGroup + " wrong reward count");
                        // Skipping to the next pack avoids a second check, although the size check
                        // below could not fire for a four- or five-reward pack anyway.
                        continue;
                    }
                }
                if (rewardList.Count == 4)
                {
                    // check reward count
                    if (rewardList.Count(x => x.RewardType == "Tool" || x.RewardType == "Customization" || x.RewardType == "Buff") != 1)
                    {
                        Debug.LogWarning("Starter Pack " + storeProduct.StoreProductId + " RewardGroup " + storeProduct.RewardGroup + " wrong reward count");
                        continue;
                    }
                }
                // Any other size is reported, and that includes an empty reward group.
                if (rewardList.Count != 4 && rewardList.Count != 5)
                    Debug.LogWarning("Starter Pack " + storeProduct.StoreProductId + " RewardGroup " + storeProduct.RewardGroup + " wrong reward count");
            }
        }

        /// <summary>
        /// Validates each reward row by its type. Currency types need a positive amount, and
        /// referenced types need their target to resolve through the matching Get method.
        /// Ingredients also need a positive amount and buffs a positive duration. Any type not
        /// listed in the switch is not checked.
        /// </summary>
        public void CheckReward()
        {
            foreach (var reward in RewardList)
            {
                switch (reward.RewardType)
                {
                    // The four currency rewards share one rule: an amount of zero or below is
                    // reported.
                    case "Coin":
                    case "Gem":
                    case "Cash":
                    case "MagicPowder":
                        if (reward.RewardAmount <= 0)
                            Debug.LogWarning("RewardGroup " + reward.RewardGroup + " RewardType " + reward.RewardType + " wrong RewardAmount");
                        break;
                    case "Tool":
                        // A null result from the tool lookup means the reference id names no known
                        // tool.
                        if (GetTool(reward.RewardReferenceId) == null)
                            Debug.LogWarning("RewardGroup " + reward.RewardGroup + " RewardType " + reward.RewardType + " wrong RewardReferenceId");
                        break;
                    case "Customization":
                        if (GetCustomization(reward.RewardReferenceId) == null)
                            Debug.LogWarning("RewardGroup " + reward.RewardGroup + " RewardType " + reward.RewardType + " wrong RewardReferenceId");
                        break;
                    case "Ingredient":
                        // One warning covers both faults, so the message does not say whether the
                        // id or the amount was wrong.
                        if (GetIngredient(reward.RewardReferenceId) == null || reward.RewardAmount <= 0)
                            Debug.LogWarning("RewardGroup " + reward.RewardGroup + " RewardType " + reward.RewardType + " wrong RewardReferenceId/RewardAmount");
                        break;
                    case "Buff":
                        // Buffs are checked on duration rather than amount.
                        if (GetBuff(reward.RewardReferenceId) == null || reward.RewardDuration <= 0)
                            Debug.LogWarning("RewardGroup " + reward.RewardGroup + " RewardType " + reward.RewardType + " wrong RewardReferenceId/RewardDuration");
                        break;
                }
            }
        }

        /// <summary>
        /// Checks that each chef challenge configuration row can be satisfied at its diner level.
        /// Types not handled by the switch, such as RandomOwnedDish, are not checked here.
        /// </summary>
        public void CheckChefChallenge()
        {
            // check ChefChallengeType and ReferenceId
            foreach (var chefChallengeRecipe in ChefChallengeRecipeList)
            {
                switch (chefChallengeRecipe.ChefChallengeType)
                {
                    // A NewDish challenge needs at least one recipe whose UnlockDinerLevel equals
                    // the challenge's DinerLevel exactly. For a level 4 row, a recipe that unlocks
                    // at level 4 passes and one that unlocks at level 3 does not.
                    case "NewDish":
                        // check new dish
                        if (!RecipeDict.Values.Any(x => x.UnlockDinerLevel == chefChallengeRecipe.DinerLevel))
                            Debug.LogWarning("ChefChallengeRecipe DinerLevel " + chefChallengeRecipe.DinerLevel + " slot " + chefChallengeRecipe.Slot + " no NewDish at that level");
                        break;
                    case "SpecificDish":
                        // check that Recipe level is correct
                        var recipe = GetRecipe(chefChallengeRecipe.ReferenceId);
                        // A recipe that unlocks above the challenge level could not be cooked yet.
                        // A recipe unlocking at 6 fails a level 5 row, while one unlocking at 5
                        // passes.
                        if (recipe == null || recipe.UnlockDinerLevel > chefChallengeRecipe.DinerLevel)
                            Debug.LogWarning("ChefChallengeRecipe DinerLevel " + chefChallengeRecipe.DinerLevel + " slot " + chefChallengeRecipe.Slot + " wrong SpecificDish level");
                        break;
                    // A Dish challenge may name a tool type and a tag, and each is checked only
                    // when it is set.
                    case "Dish":
                        // check cooking tool
                        if (chefChallengeRecipe.ToolType != string.Empty)
                        {
                            // The tool is looked up by its type and the argument 0. It must exist
                            // and unlock no later than the challenge's diner level.
                            var tool = GetTool(chefChallengeRecipe.ToolType, 0);
                            // As with recipes, a tool that unlocks above the challenge level is
                            // reported.
                            if (tool == null || tool.UnlockDinerLevel > chefChallengeRecipe.DinerLevel)
                                Debug.LogWarning("ChefChallengeRecipe DinerLevel " + chefChallengeRecipe.DinerLevel + " slot " + chefChallengeRecipe.Slot + " wrong tool level");
                        }
                        // check main ingredient
                        if (chefChallengeRecipe.ReferenceId != 0 &&
                            !UserRecipeDict.Values.Any(x => x.Recipe.UnlockDinerLevel <= chefChallengeRecipe.DinerLevel && x.TagList.Any(y => y.TagId == chefChallengeRecipe.ReferenceId)))
                            Debug.LogWarning("ChefChallengeRecipe DinerLevel " + chefChallengeRecipe.DinerLevel + " slot " + chefChallengeRecipe.Slot + " wrong ingredient level");
                        // For a Dish row, a nonzero ReferenceId is a tag id. Some user recipe that
                        // unlocks at or below the challenge level must carry that tag, or the row
                        // is reported.
                        break;
                }
            }
        }

        /// <summary>
        /// Scans six text collections for an empty value in any of the seven language fields (EN,
        /// ZHTW, ZHCN, FR, JP, KR, TH). Each miss is written both to a file and to the Unity
        /// console.
        /// </summary>
        public void CheckTranslation()
        {
            // This relative path resolves against the process's current working directory, so
            // where the report lands depends on how the game or editor was started.
            string path = "translation_error.txt";

            // Delete the file if it exists.
            if (File.Exists(path))
            {
                // Any report from an earlier run is removed first, so the file lists only findings
                // from this run.
                File.Delete(path);
            }

            
            // Create the file.
            StreamWriter writer = File.CreateText(path);
            // Each text row is checked for every language separately, so a row missing three
            // languages produces three lines.
            foreach (RecipeText recipeText in RecipeTextList)
            {
                // Each line is labelled with the row's English text. When that text is itself
                // empty, the label is empty too.
                if (String.IsNullOrEmpty(recipeText.TextEN))
                {
                    writer.WriteLine("RecipeText " + recipeText.TextEN + " TextEN empty");
                    Debug.LogWarning("RecipeText " + recipeText.TextEN + " TextEN empty");
                }
                if (String.IsNullOrEmpty(recipeText.TextZHTW))
                {
                    writer.WriteLine("RecipeText " + recipeText.TextEN + " TextZHTW empty");
                    Debug.LogWarning("RecipeText " + recipeText.TextEN + " TextZHTW empty");
                }
                if (String.IsNullOrEmpty(recipeText.TextZHCN))
                {
                    writer.WriteLine("RecipeText " + recipeText.TextEN + " TextZHCN empty");
                    Debug.LogWarning("RecipeText " + recipeText.TextEN + " TextZHCN empty");
                }
                if (String.IsNullOrEmpty(recipeText.TextFR))
                {
                    writer.WriteLine("RecipeText " + recipeText.TextEN + " TextFR empty");
                    Debug.LogWarning("RecipeText " + recipeText.TextEN + " TextFR empty");
                }
                if (String.IsNullOrEmpty(recipeText.TextJP))
                {
                    writer.WriteLine("RecipeText " + recipeText.TextEN + " TextJP empty");
                    Debug.LogWarning("RecipeText " + recipeText.TextEN + " TextJP empty");
                }
                if (String.IsNullOrEmpty(recipeText.TextKR))
                {
                    writer.WriteLine("RecipeText " + recipeText.TextEN + " TextKR empty");
                    Debug.LogWarning("RecipeText " + recipeText.TextEN + " TextKR empty");
                }
                if (String.IsNullOrEmpty(recipeText.TextTH))
                {
                    writer.WriteLine("RecipeText " + recipeText.TextEN + " TextTH empty");
                    Debug.LogWarning("RecipeText " + recipeText.TextEN + " TextTH empty");
                }
            }
            // Trigger event texts get the same seven-language check as recipe texts.
            foreach (TriggerEventText triggerEventText in TriggerEventTextList)
            {
                if (String.IsNullOrEmpty(triggerEventText.TextEN))
                {
                    writer.WriteLine("TriggerEventText " + triggerEventText.TextEN + " TextEN empty");
                    Debug.LogWarning("TriggerEventText " + triggerEventText.TextEN + " TextEN empty");
                }
                if (String.IsNullOrEmpty(triggerEventText.TextZHTW))
                {
                    writer.WriteLine("TriggerEventText " + triggerEventText.TextEN + " TextZHTW empty");
                    Debug.LogWarning("TriggerEventText " + triggerEventText.TextEN + " TextZHTW empty");
                }
                if (String.IsNullOrEmpty(triggerEventText.TextZHCN))
                {
                    writer.WriteLine("TriggerEventText " + triggerEventText.TextEN + " TextZHCN empty");
                    Debug.LogWarning("TriggerEventText " + triggerEventText.TextEN + " TextZHCN empty");
                }
                if (String.IsNullOrEmpty(triggerEventText.TextFR))
                {
                    writer.WriteLine("TriggerEventText " + triggerEventText.TextEN + " TextFR empty");
                    Debug.LogWarning("TriggerEventText " + triggerEventText.TextEN + " TextFR empty");
                }
                if (String.IsNullOrEmpty(triggerEventText.TextJP))
                {
                    writer.WriteLine("TriggerEventText " + triggerEventText.TextEN + " TextJP empty");
                    Debug.LogWarning("TriggerEventText " + triggerEventText.TextEN + " TextJP empty");
                }
                if (String.IsNullOrEmpty(triggerEventText.TextKR))
                {
                    writer.WriteLine("TriggerEventText " + triggerEventText.TextEN + " TextKR empty");
                    Debug.LogWarning("TriggerEventText " + triggerEventText.TextEN + " TextKR empty");
                }
                if (String.IsNullOrEmpty(triggerEventText.TextTH))
                {
                    writer.WriteLine("TriggerEventText " + triggerEventText.TextEN + " TextTH empty");
                    Debug.LogWarning("TriggerEventText " + triggerEventText.TextEN + " TextTH empty");
                }

            }
            // Tutorial and UI texts are read from the values of their dictionaries, and the
            // remaining collections are lists.
            foreach (TutorialText tutorialText in TutorialTextDict.Values)
            {
                if (String.IsNullOrEmpty(tutorialText.TextEN))
                {
                    writer.WriteLine("TutorialText " + tutorialText.TextEN + " TextEN empty");
                    Debug.LogWarning("TutorialText " + tutorialText.TextEN + " TextEN empty");
                }
                if (String.IsNullOrEmpty(tutorialText.TextZHTW))
                {
                    writer.WriteLine("TutorialText " + tutorialText.TextEN + " TextZHTW empty");
                    Debug.LogWarning("TutorialText " + tutorialText.TextEN + " TextZHTW empty");
                }
                if (String.IsNullOrEmpty(tutorialText.TextZHCN))
                {
                    writer.WriteLine("TutorialText " + tutorialText.TextEN + " TextZHCN empty");
                    Debug.LogWarning("TutorialText " + tutorialText.TextEN + " TextZHCN empty");
                }
                if (String.IsNullOrEmpty(tutorialText.TextFR))
                {
                    writer.WriteLine("TutorialText " + tutorialText.TextEN + " TextFR empty");
                    Debug.LogWarning("TutorialText " + tutorialText.TextEN + " TextFR empty");
                }
                if (String.IsNullOrEmpty(tutorialText.TextJP))
                {
                    writer.WriteLine("TutorialText " + tutorialText.TextEN + " TextJP empty");
                    Debug.LogWarning("TutorialText " + tutorialText.TextEN + " TextJP empty");
                }
                if (String.IsNullOrEmpty(tutorialText.TextKR))
                {
                    writer.WriteLine("TutorialText " + tutorialText.TextEN + " TextKR empty");
                    Debug.LogWarning("TutorialText " + tutorialText.TextEN + " TextKR empty");
                }
                if (String.IsNullOrEmpty(tutorialText.TextTH))
                {
                    writer.WriteLine("TutorialText " + tutorialText.TextEN + " TextTH empty");
                    Debug.LogWarning("TutorialText " + tutorialText.TextEN + " TextTH empty");
                }
            }
            // UI texts get the same seven-language check, one line per empty field.
            foreach (UIText uiText in UITextDict.Values)
            {
                if (String.IsNullOrEmpty(uiText.TextEN))
                {
                    writer.WriteLine("UIText " + uiText.TextEN + " TextEN empty");
                    Debug.LogWarning("UIText " + uiText.TextEN + " TextEN empty");
                }
                if (String.IsNullOrEmpty(uiText.TextZHTW))
                {
                    writer.WriteLine("UIText " + uiText.TextEN + " TextZHTW empty");
                    Debug.LogWarning("UIText " + uiText.TextEN + " TextZHTW empty");
                }
                if (String.IsNullOrEmpty(uiText.TextZHCN))
                {
                    writer.WriteLine("UIText " + uiText.TextEN + " TextZHCN empty");
                    Debug.LogWarning("UIText " + uiText.TextEN + " TextZHCN empty");
                }
                if (String.IsNullOrEmpty(uiText.TextFR))
                {
                    writer.WriteLine("UIText " + uiText.TextEN + " TextFR empty");
                    Debug.LogWarning("UIText " + uiText.TextEN + " TextFR empty");
                }
                if (String.IsNullOrEmpty(uiText.TextJP))
                {
                    writer.WriteLine("UIText " + uiText.TextEN + " TextJP empty");
                    Debug.LogWarning("UIText " + uiText.TextEN + " TextJP empty");
                }
                if (String.IsNullOrEmpty(uiText.TextKR))
                {
                    writer.WriteLine("UIText " + uiText.TextEN + " TextKR empty");
                    Debug.LogWarning("UIText " + uiText.TextEN + " TextKR empty");
                }
                if (String.IsNullOrEmpty(uiText.TextTH))
                {
                    writer.WriteLine("UIText " + uiText.TextEN + " TextTH empty");
                    Debug.LogWarning("UIText " + uiText.TextEN + " TextTH empty");
                }
            }
            // Other texts get the same seven-language check.
            foreach (OtherText otherText in OtherTextList)
            {
                if (String.IsNullOrEmpty(otherText.TextEN))
                {
                    writer.WriteLine("OtherText " + otherText.TextEN + " TextEN empty");
                    Debug.LogWarning("OtherText " + otherText.TextEN + " TextEN empty");
                }
                if (String.IsNullOrEmpty(otherText.TextZHTW))
                {
                    writer.WriteLine("OtherText " + otherText.TextEN + " TextZHTW empty");
                    Debug.LogWarning("OtherText " + otherText.TextEN + " TextZHTW empty");
                }
                if (String.IsNullOrEmpty(otherText.TextZHCN))
                {
                    writer.WriteLine("OtherText " + otherText.TextEN + " TextZHCN empty");
                    Debug.LogWarning("OtherText " + otherText.TextEN + " TextZHCN empty");
                }
                if (String.IsNullOrEmpty(otherText.TextFR))
                {
                    writer.WriteLine("OtherText " + otherText.TextEN + " TextFR empty");
                    Debug.LogWarning("OtherText " + otherText.TextEN + " TextFR empty");
                }
                if (String.IsNullOrEmpty(otherText.TextJP))
                {
                    writer.WriteLine("OtherText " + otherText.TextEN + " TextJP empty");
                    Debug.LogWarning("OtherText " + otherText.TextEN + " TextJP empty");
                }
                if (String.IsNullOrEmpty(otherText.TextKR))
                {
                    writer.WriteLine("OtherText " + otherText.TextEN + " TextKR empty");
                    Debug.LogWarning("OtherText " + otherText.TextEN + " TextKR empty");
                }
                if (String.IsNullOrEmpty(otherText.TextTH))
                {
                    writer.WriteLine("OtherText " + otherText.TextEN + " TextTH empty");
                    Debug.LogWarning("OtherText " + otherText.TextEN + " TextTH empty");
                }
            }
            // Scheduled notification texts are the last collection written before the file is
            // closed.
            foreach (ScheduleNotificationText scheduleNotificationText in ScheduleNotificationTextList)
            {
                if (String.IsNullOrEmpty(scheduleNotificationText.TextEN))
                {
                    writer.WriteLine("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextEN empty");
                    Debug.LogWarning("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextEN empty");
                }
                if (String.IsNullOrEmpty(scheduleNotificationText.TextZHTW))
                {
                    writer.WriteLine("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextZHTW empty");
                    Debug.LogWarning("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextZHTW empty");
                }
                if (String.IsNullOrEmpty(scheduleNotificationText.TextZHCN))
                {
                    writer.WriteLine("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextZHCN empty");
                    Debug.LogWarning("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextZHCN empty");
                }
                if (String.IsNullOrEmpty(scheduleNotificationText.TextFR))
                {
                    writer.WriteLine("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextFR empty");
                    Debug.LogWarning("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextFR empty");
                }
                if (String.IsNullOrEmpty(scheduleNotificationText.TextJP))
                {
                    writer.WriteLine("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextJP empty");
                    Debug.LogWarning("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextJP empty");
                }
                if (String.IsNullOrEmpty(scheduleNotificationText.TextKR))
                {
                    writer.WriteLine("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextKR empty");
                    Debug.LogWarning("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextKR empty");
                }
                if (String.IsNullOrEmpty(scheduleNotificationText.TextTH))
                {
                    writer.WriteLine("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextTH empty");
                    Debug.LogWarning("ScheduleNotificationText " + scheduleNotificationText.TextEN + " TextTH empty");
                }
            }
            // Closing the writer flushes the buffered lines to the file. Until this runs, the
            // report on disk may be incomplete.
            writer.Close();
        }

        /// <summary>
        /// Every recipe needs a positive ShowHintTime, because UpdateChefChallengeRecipeList copies
        /// that value into a slot's ShowHintRemainTime when it resets the slot.
        /// </summary>
        public void CheckRecipe()
        {
            foreach (var recipe in RecipeDict.Values)
            {
                if (recipe.ShowHintTime <= 0)
                    Debug.LogWarning("recipe " + recipe.RecipeId + " ShowHintTime empty");
            }
        }

        /// <summary>
        /// Validates customizations by bonus type, and any type not listed is not checked. Both
        /// coin bonuses need a nonzero amount, and TagServeCoin also needs a tag that resolves.
        /// </summary>
        public void CheckCustomization()
        {
            foreach (var customization in CustomizationDict.Values)
            {
                switch (customization.BonusType)
                {
                    case "ServeCoin":
                        if (customization.BonusAmount == 0)
                            Debug.LogWarning("Customization " + customization.CustomizationId + " wrong bonus amount");
                        break;
                    // For this type, BonusReferenceId is treated as a tag id.
                    case "TagServeCoin":
                        if (GetTag(customization.BonusReferenceId) == null)
                            Debug.LogWarning("Customization " + customization.CustomizationId + " wrong tag id");
                        if (customization.BonusAmount == 0)
                            Debug.LogWarning("Customization " + customization.CustomizationId + " wrong bonus amount");
                        break;
                    // An EventServeCoin bonus needs a nonzero reference, and that reference must
                    // equal UnlockReferenceId. For example, unlock 7 with bonus 7 passes, and
                    // unlock 7 with bonus 8 is reported.
                    case "EventServeCoin":
                        if (customization.BonusReferenceId == 0)
                            Debug.LogWarning("Customization " + customization.CustomizationId + " wrong bonus reference id");
                        if (customization.UnlockReferenceId != customization.BonusReferenceId)
                            Debug.LogWarning("Customization " + customization.CustomizationId + " wrong unlock reference id");
                        break;
                }
            }
        }

        //++++++++++ Load for testing ends ++++++++++

        #region Chef Challenge Recipe

        [Preload]
        public List<ChefChallengeRecipe> ChefChallengeRecipeList
        {
            // The configuration rows are read from the DAO on first access and then kept in the
            // backing field, so later reads return the same list.
            get
            {
                if (_ChefChallengeRecipeList == null)
                    _ChefChallengeRecipeList = ChefChallengeRecipeDao.GetAll().ToList();

                return _ChefChallengeRecipeList;
            }
        }

        /// <summary>
        /// Finds the configuration row for a diner level and slot, and returns null when none
        /// exists. UpdateChefChallengeRecipeList treats that null as an empty slot. If two rows
        /// shared a level and slot, the first in list order would be used.
        /// </summary>
        public ChefChallengeRecipe GetChefChallengeRecipe(int dinerLevel, int slot)
        {
            return ChefChallengeRecipeList.FirstOrDefault(x => x.DinerLevel == dinerLevel && x.Slot == slot);
        }

        #endregion

        #region User Chef Challenge Recipe

        /// <summary>
        /// User slot rows are loaded on first access, and each is then linked to its configuration
        /// row and recipe. Those links are not stored in the database, so they must be rebuilt
        /// here.
        /// </summary>
        [Preload]
        public List<UserChefChallengeRecipe> UserChefChallengeRecipeList
        {
            get
            {
                if (_UserChefChallengeRecipeList == null)
                {
                    // After this assignment the list is non-null, which
                    // InitUserChefChallengeRecipe relies on when it adds new slots to the backing
                    // field directly.
                    _UserChefChallengeRecipeList = UserChefChallengeRecipeDao.GetAll().ToList();
                    // set back dependencies
                    foreach (var userChefChallengeRecipe in _UserChefChallengeRecipeList)
                    {
                        // Slots are linked to the configuration for the next diner level,
                        // UserData.DinerLevel + 1, not the current one. For example, a diner at
                        // level 3 sees the level 4 challenges.
                        userChefChallengeRecipe.ChefChallengeRecipe = GetChefChallengeRecipe(UserData.DinerLevel + 1, userChefChallengeRecipe.Slot);
                        // The recipe is restored from the stored RecipeId. An id of 0 leaves
                        // Recipe as whatever GetRecipe returns for 0.
                        userChefChallengeRecipe.Recipe = GetRecipe(userChefChallengeRecipe.RecipeId);
                    }
                }

                return _UserChefChallengeRecipeList;
            }
        }

        /// <summary>
        /// Makes sure a user record exists for each of slots 1 through 9, then refreshes all slots
        /// for the next diner level. The refresh is a full reset only when slot 1 had to be
        /// created.
        /// </summary>
        public void InitUserChefChallengeRecipe()
        {
            bool containsNewSlot = false;

            // Slots run from 1 to 9, the same range UpdateChefChallengeRecipeList walks.
            for (var slot = 1; slot <= 9; slot++)
            {
                // This lookup goes through the UserChefChallengeRecipeList property, so the
                // backing list is loaded before the Add below uses it.
                var userChefChallengeRecipe = GetUserChefChallengeRecipe(slot);

                if (userChefChallengeRecipe == null)
                {
                    // A new slot starts with RecipeId 0 and no links.
                    // UpdateChefChallengeRecipeList fills it in afterwards.
                    userChefChallengeRecipe = new UserChefChallengeRecipe()
                    {
                        Slot = slot,
                        RecipeId = 0
                    };
                    // set back dependencies
                    userChefChallengeRecipe.ChefChallengeRecipe = null;
                    userChefChallengeRecipe.Recipe = null;
                    // save to db and list
                    UserChefChallengeRecipeDao.Create(userChefChallengeRecipe);
                    // The new record is added to both the database and the cached list, so later
                    // lookups by slot find it without reloading.
                    _UserChefChallengeRecipeList.Add(userChefChallengeRecipe);

                    // Only a missing slot 1 counts, and a new record in any other slot leaves the
                    // flag unchanged.
                    if (slot == 1)
                        containsNewSlot = true;
                }
            }

            // A new slot 1 is taken to mean fresh slot data, so all nine slots are reset.
            if (containsNewSlot)
            {
                // slot one new dish is always updated
                UpdateChefChallengeRecipeList(UserData.DinerLevel + 1, true);
            }
            else
            {
                // Without a reset, completed slots keep their recipe, hint time and flags, and
                // only slots that are not completed get a new recipe.
                UpdateChefChallengeRecipeList(UserData.DinerLevel + 1, false);
            }
        }

        /// <summary>
        /// Returns null when no record exists for that slot.
        /// </summary>
        public UserChefChallengeRecipe GetUserChefChallengeRecipe(int slot)
        {
            return UserChefChallengeRecipeList.FirstOrDefault(x => x.Slot == slot);
        }

        /// <summary>
        /// Points each of the nine user slots at the configuration for the given diner level and
        /// saves every slot. With reset true, each configured slot gets a new recipe, a fresh hint
        /// timer and cleared Shiny and Completed flags. With reset false, only slots that are not
        /// completed get a new recipe, and their timers and flags are kept.
        /// </summary>
        public void UpdateChefChallengeRecipeList(int dinerLevel, bool reset = true)
        {
            int i;

            // Slots are processed in ascending order. GetRandomOwnedDish relies on this, because
            // it reads the already updated RecipeIds of lower slots.
            for (i = 1; i <= 9; i++)
            {
                // never changed if slot already finished
                var userChefChallengeRecipe = GetUserChefChallengeRecipe(i);
                // A null result means this level has no challenge for this slot, which leads to
                // the else branch that empties it.
                var chefChallengeRecipe = GetChefChallengeRecipe(dinerLevel, i);

                if (chefChallengeRecipe != null)
                {
                    // The configuration link is updated even for a completed slot that keeps its
                    // recipe.
                    userChefChallengeRecipe.ChefChallengeRecipe = chefChallengeRecipe;

                    // This amounts to "reset or not completed", so completed slots keep their
                    // recipe only when reset is false.
                    if (reset || (!reset && !userChefChallengeRecipe.Completed))
                    {
                        switch (userChefChallengeRecipe.ChefChallengeRecipe.ChefChallengeType)
                        {
                            // SpecificDish uses the recipe named by the configuration's
                            // ReferenceId.
                            case "SpecificDish":
                                userChefChallengeRecipe.Recipe = GetRecipe(userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId);
                                userChefChallengeRecipe.RecipeId = userChefChallengeRecipe.ChefChallengeRecipe.ReferenceId;
                                break;
                            // RandomOwnedDish draws an unlocked recipe that no lower slot uses. If
                            // none is left it stores 0.
                            case "RandomOwnedDish":
                                userChefChallengeRecipe.Recipe = GetRandomOwnedDish(i);
                                userChefChallengeRecipe.RecipeId = userChefChallengeRecipe.Recipe != null ? userChefChallengeRecipe.Recipe.RecipeId : 0;
                                break;
                            // Types such as NewDish or Dish are not tied to one recipe, so the
                            // slot stores 0 and no recipe.
                            default:
                                userChefChallengeRecipe.Recipe = null;
                                userChefChallengeRecipe.RecipeId = 0;
                                break;
                        }
                    }

                    // Hint timers and flags change only on a reset, so a refresh without reset
                    // keeps any progress.
                    if (reset)
                    {
                        var userRecipe = GetUserRecipe(userChefChallengeRecipe.RecipeId);
                        // The timer starts at the recipe's ShowHintTime only when the user owns
                        // the recipe and its hint is not showing yet. Otherwise it is 0.
                        if (userRecipe != null && !userRecipe.ShowHint)
                        {
                            userChefChallengeRecipe.ShowHintRemainTime = userRecipe.Recipe.ShowHintTime;
                        }
                        else
                        {
                            userChefChallengeRecipe.ShowHintRemainTime = 0;
                        }
                        userChefChallengeRecipe.Shiny = false;
                        userChefChallengeRecipe.Completed = false;
                    }

                    // The slot is saved whether or not it was reset, so the new configuration link
                    // and recipe are stored.
                    UserChefChallengeRecipeDao.Save(userChefChallengeRecipe);
                }
                else
                {
                    // A slot with no configuration at this level is cleared completely and saved,
                    // whatever its previous state.
                    userChefChallengeRecipe.ChefChallengeRecipe = null;
                    userChefChallengeRecipe.RecipeId = 0;
                    userChefChallengeRecipe.Recipe = null;
                    userChefChallengeRecipe.ShowHintRemainTime = 0;
                    userChefChallengeRecipe.Shiny = false;
                    userChefChallengeRecipe.Completed = false;
                    UserChefChallengeRecipeDao.Save(userChefChallengeRecipe);
                }
            }
        }

        // no repeat
        private Recipe GetRandomOwnedDish(int index)
        {
            // The ignore list is a shared field that is cleared on every call, so it holds only
            // this call's exclusions.
            _ignoreRecipeList.Clear();

            // Only lower-numbered slots are excluded. For index 3, where slot 1 holds recipe 15
            // and slot 2 holds 0, the ignore list becomes {15}.
            for (var i = 1; i < index; i++)
            {
                var chefChallengeRecipe = GetUserChefChallengeRecipe(i);
                // A RecipeId of 0 means no recipe, so it is not added to the list.
                if (chefChallengeRecipe.RecipeId > 0)
                    _ignoreRecipeList.Add(chefChallengeRecipe.RecipeId);
            }

            // Candidates are unlocked recipes that are not on the ignore list. They are ordered by
            // a SecureRandom value taken for each one, and the first is picked.
            UserRecipe userRecipe = null;
            // no repeat
            userRecipe = UserRecipeDict.Values
                .Where(x => x.IsUnlocked && !_ignoreRecipeList.Contains(x.RecipeId))
                .OrderBy(x => SecureRandom.value).FirstOrDefault();

            // When every unlocked recipe is already used by a lower slot, or none is unlocked, the
            // slot ends up with no recipe.
            if (userRecipe == null)
            {
                Debug.LogWarning("no recipe found for RandomOwnedDish");
                return null;
            }

            return userRecipe.Recipe;
        }

        /// <summary>
        /// Maps a challenge type to a number. NewDish gets 12, ShinyDish 11, MagicPowderDish 10,
        /// and Dish 1. SpecificDish and RandomOwnedDish both get 2 plus the row's Rating, so a
        /// Rating of 3 gives 5. Any other type gets 0.
        /// </summary>
        private int GetChefChallengeTypeCheckOrder(ChefChallengeRecipe chefChallengeRecipe)
        {
            switch (chefChallengeRecipe.ChefChallengeType)
            {
                case "NewDish":
                    return 12;
                case "ShinyDish":
                    return 11;
                case "MagicPowderDish":
                    return 10;
                case "SpecificDish":
                    // These two types rank by Rating, so a higher rating gives a higher number.
                    return 2 + chefChallengeRecipe.Rating;
                case "RandomOwnedDish":
                    return 2 + chefChallengeRecipe.Rating;
                case "Dish":
                    return 1;
            }
            // A type not named in the switch, including null, falls through to 0.
            return 0;
        }

        #endregion
    }

}
