/*
 * Runs trigger events, the tutorial chain and the once-per-second countdown of the user's timers.
 * Static tables and user records load lazily into cached lists and dictionaries on first read.
 * CanTriggerEvent and HasAvailableEvent compare each user record's TriggerCount with the event's
 * RewardTriggerCount. ApplyTriggerEventOption turns a chosen option into currency, an unlock or a
 * timer change and saves it through the DAOs. InitUserTutorial builds the tutorial records and
 * repairs half-done sequences; CheckStartTutorial and CheckFinishTutorial then move each record
 * from None to Started to Finished under _tutorialLock. UpdateGameProgress is fed elapsed time and
 * lets each timer record tick down by at most one step per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;
using QUARENEX.Models;
using QUARENEX.Business;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Three gates run in order. First, a capped event (RewardTriggerCount above 0) is refused
        /// once the user's count reaches the cap, so a cap of 3 with a count of 3 returns false.
        /// Second, an event with a Pet character needs something placed in the KitchenPet spot.
        /// Third, the event's InputType must be satisfied. A RewardTriggerCount of 0 skips the
        /// first gate entirely, so such an event is uncapped.
        /// </summary>
        public bool CanTriggerEvent(TriggerEvent triggerEvent)
        {
            if (triggerEvent.RewardTriggerCount > 0)
            {
                var userTriggerEvent = GetUserTriggerEvent(triggerEvent.TriggerEventId);
                // This dereferences the user record without a null check, so InitUserTriggerEvent
                // must have created one for this event beforehand.
                if (userTriggerEvent.TriggerCount >= triggerEvent.RewardTriggerCount)
                {
                    return false;
                }
            }

            var triggerEventCharacterList = GetTriggerEventCharacterList(triggerEvent.TriggerEventId);
            // CharacterType is stored as a string, so the enum is compared by its ToString name.
            if (triggerEventCharacterList.Any(x => x.CharacterType == CharacterType.Pet.ToString()))
            {
                var userPetCustomizationSpot = GetUserCustomizationSpot("KitchenPet");
                // An empty KitchenPet spot blocks every event that casts a pet, whatever its input
                // type.
                if (userPetCustomizationSpot.Customization == null)
                {
                    return false;
                }
            }

            // Only "Ingredient" has an input requirement: at least one ingredient with a positive
            // quantity. Every other input type, including "Video", passes this gate.
            switch (triggerEvent.InputType)
            {
                case "Ingredient":
                    {
                        return UserIngredientList.Any(x => x.Quantity > 0);
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// Only npc id 4 is checked against its events; every other id returns true without any
        /// lookup. For id 4, the method returns true at the first event that is uncapped or still
        /// under its cap. It returns false when all of its events are used up, or when it has none.
        /// </summary>
        public bool HasAvailableEvent(int npcId)
        {
            if (npcId == 4)
            {
                var triggerEventList = TriggerEventDict.Values.Where(x => x.NpcId == npcId);
                foreach (var triggerEvent in triggerEventList)
                {
                    // An uncapped event makes the NPC available at once, before any user record is
                    // read.
                    if (triggerEvent.RewardTriggerCount == 0)
                    {
                        return true;
                    }

                    var userTriggerEvent = GetUserTriggerEvent(triggerEvent.TriggerEventId);
                    // The user record is dereferenced here too, so a missing record for a capped
                    // event would throw.
                    if (userTriggerEvent.TriggerCount < triggerEvent.RewardTriggerCount)
                    {
                        return true;
                    }
                }

                return false;
            }
            return true;
        }

        #region [ TriggerEventOption ]

        /// <summary>
        /// The list is loaded from the DAO on the first read and kept in the backing field; later
        /// reads return the same list instance.
        /// </summary>
        [Preload]
        public List<TriggerEventOption> TriggerEventOptionList
        {
            get
            {
                if (_TriggerEventOptionList == null)
                {
                    _TriggerEventOptionList = TriggerEventOptionDao.GetAll().ToList();
                }
                return _TriggerEventOptionList;
            }
        }

        public TriggerEventOption GetTriggerEventOption(string optionType, int triggerEventId)
        {
            // This is a linear scan that must match both keys. It returns null when the event has
            // no option of that type.
            return TriggerEventOptionList.FirstOrDefault(x => x.OptionType == optionType && x.TriggerEventId == triggerEventId);
        }

        #endregion [ TriggerEventOption ]

        #region [ TriggerEventScene ]

        [Preload]
        public List<TriggerEventScene> TriggerEventSceneList
        {
            get
            {
                if (_TriggerEventSceneList == null)
                {
                    _TriggerEventSceneList = TriggerEventSceneDao.GetAll().ToList();
                }
                return _TriggerEventSceneList;
            }
        }

        public List<TriggerEventScene> GetTriggerEventSceneList(int triggerEventId)
        {
            // A new list is built on each call and keeps the cached list's order. It is empty when
            // the event has no scenes.
            return TriggerEventSceneList.Where(x => x.TriggerEventId == triggerEventId).ToList();
        }

        #endregion [ TriggerEventScene ]

        #region [ TriggerEventCharacter ]

        [Preload]
        public List<TriggerEventCharacter> TriggerEventCharacterList
        {
            get
            {
                if (_TriggerEventCharacterList == null)
                {
                    _TriggerEventCharacterList = TriggerEventCharacterDao.GetAll().ToList();
                }
                return _TriggerEventCharacterList;
            }
        }

        public List<TriggerEventCharacter> GetTriggerEventCharacterList(int triggerEventId)
        {
            // The result is a filtered copy and may be empty. CanTriggerEvent uses it to find out
            // whether the event casts a pet.
            return TriggerEventCharacterList.Where(x => x.TriggerEventId == triggerEventId).ToList();
        }

        #endregion [ TriggerEventCharacter ]

        #region [ UserTriggerEvent ]

        /// <summary>
        /// The records are keyed by TriggerEventId, so ToDictionary throws if two saved records
        /// share an id. Each record gets its TriggerEvent object attached once, at load time.
        /// </summary>
        [Preload]
        public Dictionary<int, UserTriggerEvent> UserTriggerEventDict
        {
            get
            {
                if (_UserTriggerEventDict == null)
                {
                    // Loading happens only here. InitUserTriggerEvent writes to
                    // _UserTriggerEventDict directly, and that is only valid because its earlier
                    // GetUserTriggerEvent call has already run this getter.
                    _UserTriggerEventDict = UserTriggerEventDao.GetAll().ToDictionary(x => x.TriggerEventId);

                    foreach (var userTriggerEvent in _UserTriggerEventDict.Values)
                    {
                        userTriggerEvent.TriggerEvent = GetTriggerEvent(userTriggerEvent.TriggerEventId);
                    }
                }
                return _UserTriggerEventDict;
            }
        }
        
        /// <summary>
        /// This returns null when the user has no record for the event. Callers that dereference
        /// the result rely on InitUserTriggerEvent having run.
        /// </summary>
        public UserTriggerEvent GetUserTriggerEvent(int triggerEventId)
        {
            if (UserTriggerEventDict.ContainsKey(triggerEventId))
            {
                return UserTriggerEventDict[triggerEventId];
            }
            return null;
        }

        /// <summary>
        /// Creates a record with count 0 for every event in TriggerEventDict that has none yet.
        /// Existing records are left untouched, and so are records whose event no longer exists in
        /// the table.
        /// </summary>
        public void InitUserTriggerEvent()
        {
            foreach (var triggerEvent in TriggerEventDict.Values)
            {
                var UserTriggerEvent = GetUserTriggerEvent(triggerEvent.TriggerEventId);
                if (UserTriggerEvent == null)
                {
                    UserTriggerEvent = new UserTriggerEvent()
                    {
                        TriggerEventId = triggerEvent.TriggerEventId,
                        TriggerCount = 0
                    };
                    // The record is persisted first and then cached, so the store and the
                    // dictionary hold the same object.
                    UserTriggerEventDao.Create(UserTriggerEvent);
                    _UserTriggerEventDict.Add(UserTriggerEvent.TriggerEventId, UserTriggerEvent);
                    // The TriggerEvent object is attached here, matching what the dictionary
                    // loader does for stored records.
                    UserTriggerEvent.TriggerEvent = triggerEvent;
                }
            }
        }
        
        /// <summary>
        /// Adds one to the count and saves it, with no check against RewardTriggerCount; the cap is
        /// enforced only by CanTriggerEvent and HasAvailableEvent. A missing record throws here.
        /// </summary>
        public void UpdateTriggerCount(int triggerEventId)
        {
            var userTriggerEvent = GetUserTriggerEvent(triggerEventId);
            userTriggerEvent.TriggerCount++;
            UserTriggerEventDao.Save(userTriggerEvent);
        }

        #endregion [ UserTriggerEvent ]

        public float GetTriggerEventOptionOutputAmount(TriggerEventOption triggerEventOption)
        {
            var triggerEvent = GetTriggerEvent(triggerEventOption.TriggerEventId);
            // Only events whose InputType is "Video" can be doubled, and only while
            // HasDoubleVideoEventReward holds. For example, an OutputAmount of 50 becomes 100.
            if (triggerEvent.InputType == "Video" && HasDoubleVideoEventReward())
            {
                return triggerEventOption.OutputAmount * 2f;
            }
            return triggerEventOption.OutputAmount;
        }
        
        /// <summary>
        /// An event of type "Npc" clears the current NPC before any reward is applied. The amount
        /// always comes from GetTriggerEventOptionOutputAmount, so video doubling applies to every
        /// output type, including fractions and seconds. An OutputType that is not listed does
        /// nothing. The referenceId argument is read only by the EarnIngredient case.
        /// </summary>
        public void ApplyTriggerEventOption(TriggerEventOption triggerEventOption, int referenceId = 0)
        {
            var triggerEvent = GetTriggerEvent(triggerEventOption.TriggerEventId);
            if (triggerEvent.TriggerEventType == "Npc")
            {
                ResetNpc();
            }

            float amount = GetTriggerEventOptionOutputAmount(triggerEventOption);
            switch (triggerEventOption.OutputType)
            {
                case "EarnCoin":
                    {
                        // The float is truncated toward zero for the currency cases, so 2.7 gives
                        // 2.
                        EarnCoin((int)amount);
                        break;
                    }
                case "EarnGem":
                    {
                        EarnGem((int)amount);
                        break;
                    }
                case "EarnCash":
                    {
                        EarnCash((int)amount);
                        break;
                    }
                case "EarnMagicPowder":
                    {
                        EarnMagicPowder((int)amount);
                        break;
                    }
                case "EarnIngredient":
                    {
                        EarnIngredient(referenceId, (int)amount);
                        break;
                    }

                case "UnlockCustomization":
                    {
                        // The customization is looked up by the option's OutputReferenceId, not by
                        // the referenceId argument.
                        var customization = GetUserCustomization(triggerEventOption.OutputReferenceId);
                        UnlockUserCustomization(customization, false);
                        break;
                    }

                case "IncreaseCookPeriod":
                    {
                        // The Increase cases treat the amount as a number of seconds to add. The
                        // Decrease cases further down treat it as a fraction between 0 and 1,
                        // except DecreaseShopRefreshTime, which takes seconds off.
                        if (amount < 0)
                        {
                            Debug.LogWarning("IncreaseCookPeriod with wrong value " + amount);
                        }
                        else
                        {
                            // This lock is shared with UpdateUserCookSpotRemainTime, so a tick
                            // cannot run halfway through this loop.
                            lock (_cookLock)
                            {
                                foreach (var userCookSpot in UserCookSpotList)
                                {
                                    // Only the spots that are cooking get the extra time.
                                    if (userCookSpot.RemainTime > 0)
                                    {
                                        // Example: a RemainTime of 30 with an amount of 15.9
                                        // becomes 45.
                                        userCookSpot.RemainTime += (int)amount;
                                        UserCookSpotDao.Save(userCookSpot);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "DecreaseCookPeriod":
                    {
                        // Values outside 0 to 1 are only logged and change nothing.
                        if (amount < 0 || amount > 1)
                        {
                            Debug.LogWarning("DecreaseCookPeriod with wrong value " + amount);
                        }
                        else
                        {
                            lock (_cookLock)
                            {
                                foreach (var userCookSpot in UserCookSpotList)
                                {
                                    if (userCookSpot.RemainTime > 0)
                                    {
                                        // Example: a RemainTime of 100 with 0.25 becomes 75. An
                                        // amount of 1, or a small RemainTime, would give 0. The
                                        // clamp to 1 instead lets the next tick reach 0 and mark
                                        // the spot Complete through the normal path.
                                        userCookSpot.RemainTime = (int)(userCookSpot.RemainTime * (1 - amount));
                                        if (userCookSpot.RemainTime <= 0)
                                        {
                                            userCookSpot.RemainTime = 1;
                                        }
                                        UserCookSpotDao.Save(userCookSpot);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "AutoMagicPowder":
                    {
                        // A negative amount is only logged; zero and above pass through.
                        if (amount < 0)
                        {
                            Debug.LogWarning("AutoMagicPowder with wrong value " + amount);
                        }
                        else
                        {
                            // The amount is truncated to an int before it is passed.
                            UpdateBuff(1, (int)amount);
                        }
                        break;
                    }

                case "IncreaseShopPrice":
                    {
                        if (amount < 0)
                        {
                            Debug.LogWarning("IncreaseShopPrice with wrong value " + amount);
                        }
                        else
                        {
                            lock (_shopLock)
                            {
                                foreach (var userShopSlot in UserShopSlotList)
                                {
                                    // Only unlocked slots get the modifier, and it replaces the
                                    // old value instead of adding to it.
                                    if (userShopSlot.IsUnlocked)
                                    {
                                        userShopSlot.PriceModifier = amount;
                                        UserShopSlotDao.Save(userShopSlot);
                                    }
                                }
                            }
                        }
                        break;
                    }

                case "DecreaseShopPrice":
                    {
                        // The amount must lie between 0 and 1 inclusive; like the increase case,
                        // it replaces PriceModifier on unlocked slots.
                        if (amount < 0 || amount > 1)
                        {
                            Debug.LogWarning("DecreaseShopPrice with wrong value " + amount);
                        }
                        else
                        {
                            lock (_shopLock)
                            {
                                foreach (var userShopSlot in UserShopSlotList)
                                {
                                    if (userShopSlot.IsUnlocked)
                                    {
                                        userShopSlot.PriceModifier = amount;
                                        UserShopSlotDao.Save(userShopSlot);
                                    }
                                }
                            }
                        }
                        break;
                    }

                case "IncreaseShopRefreshTime":
                    {
                        if (amount < 0)
                        {
                            Debug.LogWarning("IncreaseShopRefreshTime with wrong value " + amount);
                        }
                        else
                        {
                            lock (_shopLock)
                            {
                                // Seconds are added to the same countdown that
                                // UpdateUserDataRemainTime ticks down, under the shop lock.
                                UserData.ShopBuyRefreshRemainTime += (int)amount;
                                UserDataDao.Save(UserData);
                            }
                        }
                        break;
                    }

                case "DecreaseShopRefreshTime":
                    {
                        // The amount is a number of seconds to take off, as the result panel
                        // shows it.
                        if (amount < 0)
                        {
                            Debug.LogWarning("DecreaseShopRefreshTime with wrong value " + amount);
                        }
                        else
                        {
                            lock (_shopLock)
                            {
                                // Example: 40 seconds left with an amount of 60 gives 1, not 0 or
                                // -20. The next tick then takes it to 0 and calls RefreshShop. A
                                // value of 0 would fail that tick's "greater than 0" check, and
                                // the refresh would never fire.
                                if (UserData.ShopBuyRefreshRemainTime - (int)amount <= 0)
                                {
                                    UserData.ShopBuyRefreshRemainTime = 1;
                                }
                                else
                                {
                                    UserData.ShopBuyRefreshRemainTime -= (int)amount;
                                }
                                UserDataDao.Save(UserData);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a single-entry list that describes one recipe's progress before and after a
        /// reward. There are three paths. A locked recipe is unlocked at Rating 1. A recipe with a
        /// next rating gains fvGain FV. A recipe already at its top rating gains one GemStep, and
        /// fvGain is ignored. The bar values are offsets within the current rating band. For
        /// example, a band from RequireFV 100 to 250 with FV 160 gives 60 over 150.
        /// </summary>
        public List<GachaRecipeData> TriggerEventUpgradeRecipe(UserRecipe userRecipe, int fvGain)
        {
            lock (_cookLock)
            {
                var list = new List<GachaRecipeData>();
                var gachaRecipeData = new GachaRecipeData();
                gachaRecipeData.UserRecipe = userRecipe;
                // On the unlock path only IsNew is filled in; the From and To fields keep their
                // defaults.
                if (!userRecipe.IsUnlocked)
                {
                    gachaRecipeData.IsNew = true;
                    userRecipe.ShowHint = true;
                    userRecipe.IsUnlocked = true;
                    userRecipe.Rating = 1;

                    // The recipe is saved before UpdateRecipeRating is called with it.
                    UserRecipeDao.Save(userRecipe);
                    UpdateRecipeRating(userRecipe);
                }
                else if (userRecipe.NextRecipeRating != null)
                {
                    // The before-values must be captured now, because EarnFV changes FV and may
                    // raise Rating and CurrentRecipeRating.
                    gachaRecipeData.FromFV = userRecipe.FV;
                    gachaRecipeData.FromRating = userRecipe.Rating;
                    gachaRecipeData.FromNumerator = userRecipe.FV - userRecipe.CurrentRecipeRating.RequireFV;
                    gachaRecipeData.FromDenominator = userRecipe.NextRecipeRating.RequireFV - userRecipe.CurrentRecipeRating.RequireFV;

                    EarnFV(userRecipe, fvGain);

                    gachaRecipeData.ToFV = userRecipe.FV;
                    gachaRecipeData.ToRating = userRecipe.Rating;

                    // EarnFV may have pushed the recipe to its top rating, which leaves no next
                    // rating to measure against.
                    if (userRecipe.NextRecipeRating != null)
                    {
                        gachaRecipeData.ToNumerator = userRecipe.FV - userRecipe.CurrentRecipeRating.RequireFV;
                        gachaRecipeData.ToDenominator = userRecipe.NextRecipeRating.RequireFV - userRecipe.CurrentRecipeRating.RequireFV;
                    }
                    else
                    {
                        // At the top rating the bar shows full, using the band below it. For
                        // example, a rating-4 RequireFV of 500 and a rating-5 RequireFV of 800
                        // give 300 over 300.
                        var prevRecipeRating = GetRecipeRating(userRecipe.Rating - 1);
                        gachaRecipeData.ToNumerator = gachaRecipeData.ToDenominator = userRecipe.CurrentRecipeRating.RequireFV - prevRecipeRating.RequireFV;
                    }
                }
                else
                {
                    // On the top-rating path, progress is counted in GemSteps against the recipe's
                    // RequireGemStep, one step per call.
                    gachaRecipeData.FromNumerator = userRecipe.GemStep;
                    gachaRecipeData.FromDenominator = userRecipe.Recipe.RequireGemStep;

                    EarnGemStep(userRecipe, 1);

                    gachaRecipeData.ToNumerator = userRecipe.GemStep;
                    gachaRecipeData.ToDenominator = userRecipe.Recipe.RequireGemStep;
                    gachaRecipeData.FromRating = gachaRecipeData.ToRating = userRecipe.Rating;
                    gachaRecipeData.EarnGemStep = true;
                }
                // Only the middle path sets FromFV and ToFV, so on the other two paths this log
                // shows their default values.
                Debug.Log(GetRecipeText("Name", userRecipe.RecipeId) + " fv from " + gachaRecipeData.FromFV + " to " + gachaRecipeData.ToFV);

                list.Add(gachaRecipeData);
                return list;
            }
        }

        #region [ UserTutorial ]

        /// <summary>
        /// Records are keyed by TutorialName, so ToDictionary throws if two saved records share a
        /// name.
        /// </summary>
        [Preload]
        public Dictionary<string, UserTutorial> UserTutorialDict
        {
            get 
            {
                if (_UserTutorialDict == null)
                {
                    _UserTutorialDict = UserTutorialDao.GetAll().ToDictionary(x => x.TutorialName);
                }
                return _UserTutorialDict;
            }
        }

        /// <summary>
        /// This returns null for an unknown name. IsTutorialStarted, IsTutorialFinished and the
        /// Check methods dereference the result without a null check.
        /// </summary>
        public UserTutorial GetUserTutorial(string tutorialName)
        {
            if (UserTutorialDict.ContainsKey(tutorialName))
            {
                return UserTutorialDict[tutorialName];
            }
            return null;
        }
        #endregion [ UserTutorial ]

        #region [ Stats ]

        /// <summary>
        /// Works in two phases. First, it creates a record for each public static field of Tutorial
        /// that has none, and chains each new record to the previous field's name as its
        /// prerequisite. Second, it repairs multi-step sequences left partway through, such as
        /// after a restart. Each such sequence is rewound so that it replays from its first step.
        /// </summary>
        public void InitUserTutorial()
        {
            // Fields come back in the order GetFields returns them, and that order decides each
            // new record's RequireTutorialName.
            FieldInfo[] tutorialList = typeof(Tutorial).GetFields(BindingFlags.Public | BindingFlags.Static);
            // Starting from an empty name leaves the first tutorial without a prerequisite;
            // CheckStartTutorial treats an empty requirement as met.
            string requireTutorialName = string.Empty;
            foreach (var item in tutorialList)
            {
                // The fields are static, so the instance passed to GetValue is ignored.
                var tutorialName = item.GetValue(this).ToString();
                var userTutorial = GetUserTutorial(tutorialName);
                if (userTutorial == null)
                {
                    userTutorial = new UserTutorial()
                    {
                        TutorialName = tutorialName,
                        RequireTutorialName = requireTutorialName,
                        ActionType = "None",
                        Recorded = false
                    };
                    UserTutorialDao.Create(userTutorial);
                    UserTutorialDict.Add(tutorialName, userTutorial);
                }
                // This advances for existing records as well as new ones, so a new record always
                // points to the field just before it. Existing records keep their stored
                // requirement.
                requireTutorialName = tutorialName;
            }

            // This snapshot keeps the dictionary's enumeration order. CheckFinishTutorial reads it
            // to number the stats it tracks, so it has to exist before any tutorial is finished.
            _userTutorialList = _UserTutorialDict.Values.ToList();
            var bubbleCookArrow = GetUserTutorial(Tutorial.BubbleCookArrow);
            var selectIngredient1Arrow = GetUserTutorial(Tutorial.SelectIngredient1Arrow);
            var selectIngredient2Arrow = GetUserTutorial(Tutorial.SelectIngredient2Arrow);
            var startCookArrow = GetUserTutorial(Tutorial.StartCookArrow);

            // Example: BubbleCookArrow Started and StartCookArrow Started gives BubbleCookArrow
            // Started again and the three later arrows None, so the cook sequence replays from its
            // first arrow.
            if (bubbleCookArrow.ActionType != "None" && startCookArrow.ActionType != "Finished")
            {
                bubbleCookArrow.ActionType = "Started";
                UserTutorialDao.Save(bubbleCookArrow);
                selectIngredient1Arrow.ActionType = "None";
                UserTutorialDao.Save(selectIngredient1Arrow);
                selectIngredient2Arrow.ActionType = "None";
                UserTutorialDao.Save(selectIngredient2Arrow);
                startCookArrow.ActionType = "None";
                UserTutorialDao.Save(startCookArrow);
            }

            var bubbleCollectArrow = GetUserTutorial(Tutorial.BubbleCollectArrow);
            var preShopDialog = GetUserTutorial(Tutorial.PreShopDialog);
            // This fills the gap between the collect arrow and the shop: a finished collect arrow
            // with a never-started PreShopDialog gets that dialog started.
            if (bubbleCollectArrow.ActionType == "Finished" && preShopDialog.ActionType == "None")
            {
                preShopDialog.ActionType = "Started";
                UserTutorialDao.Save(preShopDialog);
            }

            var shopButtonArrow = GetUserTutorial(Tutorial.ShopButtonArrow);
            var shopKeeperDialog = GetUserTutorial(Tutorial.ShopKeeperDialog);
            var normalGachaArrow = GetUserTutorial(Tutorial.NormalGachaArrow); 
            var patternHintDialog = GetUserTutorial(Tutorial.PatternHintDialog);
            var patternHintArrow = GetUserTutorial(Tutorial.PatternHintArrow);
            var addStepDialog = GetUserTutorial(Tutorial.AddStepDialog);
            var finishShopDialog = GetUserTutorial(Tutorial.FinishShopDialog);
            // Rewinding the shop sequence also resets what it used. Every ingredient quantity goes
            // to 0, and the gacha found by event id 0 gets full energy and a fresh refill timer,
            // so the replay starts from the same resources.
            if (preShopDialog.ActionType != "None" && finishShopDialog.ActionType != "Finished")
            {
                preShopDialog.ActionType = "Started";
                UserTutorialDao.Save(preShopDialog);
                shopButtonArrow.ActionType = "None";
                UserTutorialDao.Save(shopButtonArrow);
                shopKeeperDialog.ActionType = "None";
                UserTutorialDao.Save(shopKeeperDialog);
                normalGachaArrow.ActionType = "None";
                UserTutorialDao.Save(normalGachaArrow);
                patternHintDialog.ActionType = "None";
                UserTutorialDao.Save(patternHintDialog);
                patternHintArrow.ActionType = "None";
                UserTutorialDao.Save(patternHintArrow);
                addStepDialog.ActionType = "None";
                UserTutorialDao.Save(addStepDialog);
                finishShopDialog.ActionType = "None";
                UserTutorialDao.Save(finishShopDialog);
                foreach (var userIngredient in UserIngredientList)
                {
                    userIngredient.Quantity = 0;
                    UserIngredientDao.Save(userIngredient);
                }

                var userGacha = GetUserShopGachaByEventId(0);
                userGacha.Energy = userGacha.MaxEnergy;
                userGacha.EnergyRefreshRemainTime = GetShopGachaEnergyRefreshTime(userGacha.ShopGachaId);
                UserShopGachaDao.Save(userGacha);
            }

            var preChallengeDialog = GetUserTutorial(Tutorial.PreChallengeDialog);
            var challengeButtonArrow = GetUserTutorial(Tutorial.ChallengeButtonArrow);
            var userFinishDialog = GetUserTutorial(Tutorial.FinishDialog);
            // Unlike the other groups, this one fires only when PreChallengeDialog is already
            // Finished; that dialog is moved back to Started.
            if (preChallengeDialog.ActionType == "Finished" && userFinishDialog.ActionType != "Finished")
            {
                preChallengeDialog.ActionType = "Started";
                UserTutorialDao.Save(preChallengeDialog);
                challengeButtonArrow.ActionType = "None";
                UserTutorialDao.Save(challengeButtonArrow);
                userFinishDialog.ActionType = "None";
                UserTutorialDao.Save(userFinishDialog);
            }

            var magicPowderDialog = GetUserTutorial(Tutorial.MagicPowderDialog);
            var addMagicPowderArrow = GetUserTutorial(Tutorial.AddMagicPowderArrow);
            // Both steps go back to None and nothing is set to Started. The sequence waits until
            // CheckStartTutorial is called again for MagicPowderDialog.
            if (magicPowderDialog.ActionType != "None" && addMagicPowderArrow.ActionType != "Finished")
            {
                magicPowderDialog.ActionType = "None";
                UserTutorialDao.Save(magicPowderDialog);
                addMagicPowderArrow.ActionType = "None";
                UserTutorialDao.Save(addMagicPowderArrow);
            }

            var toolIntroDialog = GetUserTutorial(Tutorial.ToolIntroDialog);
            var toolUpgradeButtonArrow = GetUserTutorial(Tutorial.ToolUpgradeButtonArrow);
            var toolTypeButtonArrow = GetUserTutorial(Tutorial.ToolTypeButtonArrow);
            var toolElementArrow = GetUserTutorial(Tutorial.ToolElementArrow);
            var toolConfirmBugArrow = GetUserTutorial(Tutorial.ToolConfirmBuyArrow);
            // The tool sequence rewinds to ToolIntroDialog Started whenever it began but its
            // confirm-buy arrow is not Finished.
            if (toolIntroDialog.ActionType != "None" && toolConfirmBugArrow.ActionType != "Finished")
            {
                toolIntroDialog.ActionType = "Started";
                UserTutorialDao.Save(toolIntroDialog);
                toolUpgradeButtonArrow.ActionType = "None";
                UserTutorialDao.Save(toolUpgradeButtonArrow);
                toolTypeButtonArrow.ActionType = "None";
                UserTutorialDao.Save(toolTypeButtonArrow);
                toolElementArrow.ActionType = "None";
                UserTutorialDao.Save(toolElementArrow);
                toolConfirmBugArrow.ActionType = "None";
                UserTutorialDao.Save(toolConfirmBugArrow);
            }

            var gachaRecipeInfoDialog = GetUserTutorial(Tutorial.GachaRecipeInfoDialog);
            var gachaRecipeInfoButtonArrow = GetUserTutorial(Tutorial.GachaRecipeInfoButtonArrow);
            // As with the magic-powder pair, both steps return to None.
            if (gachaRecipeInfoDialog.ActionType != "None" && gachaRecipeInfoButtonArrow.ActionType != "Finished")
            {
                gachaRecipeInfoDialog.ActionType = "None";
                UserTutorialDao.Save(gachaRecipeInfoDialog);
                gachaRecipeInfoButtonArrow.ActionType = "None";
                UserTutorialDao.Save(gachaRecipeInfoButtonArrow);
            }
        }

        /// <summary>
        /// A tutorial starts only from None, and only when its requirement is empty or Finished.
        /// The method returns true only for the call that moved it to Started, so a repeated call
        /// returns false. CheckFinishTutorial calls this while it already holds _tutorialLock; the
        /// C# lock is reentrant on the same thread, so that nested call does not block.
        /// </summary>
        public bool CheckStartTutorial(string tutorialName)
        {
            lock (_tutorialLock)
            {
                var userTutorial = GetUserTutorial(tutorialName);
                if (userTutorial.ActionType == "None")
                {
                    if (string.IsNullOrEmpty(userTutorial.RequireTutorialName) || IsTutorialFinished(userTutorial.RequireTutorialName))
                    {
                        userTutorial.ActionType = "Started";
                        UserTutorialDao.Save(userTutorial);
                        return true;
                    }
                }
                return false;
            }
        }

        public void CheckFinishTutorial(string tutorialName)
        {
            lock (_tutorialLock)
            {
				UserTutorial userTutorial = GetUserTutorial(tutorialName);

                // Finishing works from None or Started alike. A tutorial that is already Finished
                // makes the whole call do nothing, including the follow-up start.
                if (userTutorial.ActionType != "Finished")
                {
                    // Recorded stops the stat from being tracked twice, even if ActionType is
                    // later rewound by InitUserTutorial.
                    if (!userTutorial.Recorded)
                    {
                        // The index is 1-based within _userTutorialList; a record missing from
                        // that list gets 0. "D3" pads to three digits, so the third entry gives
                        // "003".
                        int tutorialIndex = _userTutorialList.IndexOf(userTutorial) + 1;
                        // tutorial_000_XXX
                        TrackStats("tutorial_{0}_{1}", string.Empty, tutorialIndex.ToString("D3"), userTutorial.TutorialName);
                    }
                    userTutorial.Recorded = true;
                    userTutorial.ActionType = "Finished";
                    UserTutorialDao.Save(userTutorial);

                    // Only these dialogs start a follow-up step automatically. Each follow-up
                    // still has to pass CheckStartTutorial's prerequisite check.
                    switch (tutorialName)
                    {
                        case Tutorial.IntroDialog2:
                            CheckStartTutorial(Tutorial.BubbleCookArrow);
                            break;

                        case Tutorial.RushCookDialog:
                            CheckStartTutorial(Tutorial.BubbleRushArrow);
                            break;

                        case Tutorial.PreShopDialog:
                            CheckStartTutorial(Tutorial.ShopButtonArrow);
                            break;

                        case Tutorial.ShopKeeperDialog:
                            CheckStartTutorial(Tutorial.NormalGachaArrow);
                            break;

                        case Tutorial.PreChallengeDialog:
                            CheckStartTutorial(Tutorial.ChallengeButtonArrow);
                            break;

                        case Tutorial.MagicPowderDialog:
                            CheckStartTutorial(Tutorial.AddMagicPowderArrow);
                            break;

                        case Tutorial.ToolIntroDialog:
                            CheckStartTutorial(Tutorial.ToolUpgradeButtonArrow);
                            break;

                        case Tutorial.GachaRecipeInfoDialog:
                            CheckStartTutorial(Tutorial.GachaRecipeInfoButtonArrow);
                            break;
                    }
                }
            }
        }

        public bool IsTutorialStarted(string tutorialName)
        {
            var userTutorial = GetUserTutorial(tutorialName);
            // This is a null-unsafe lookup: an unknown name throws.
            return userTutorial.ActionType == "Started";
        }

        /// <summary>
        /// With no argument, this asks whether the final FinishDialog step is done.
        /// </summary>
        public bool IsTutorialFinished(string tutorialName = Tutorial.FinishDialog)
        {
            var userTutorial = GetUserTutorial(tutorialName);
            return userTutorial.ActionType == "Finished";
        }

        public bool HasTutorialActivated()
        {
            // The player counts as in a tutorial until FinishDialog is Finished, and after that
            // whenever any record is Started.
            if (!IsTutorialFinished())
            {
                return true;
            }
            return UserTutorialDict.Values.Any(x => x.ActionType == "Started");
        }

        #endregion [ Stats ]

        #region [ Update ]

        public void InitUpdateConstraints()
        {
            // This sets the lowest StartDinerLevel of all "Npc" events, which
            // UpdateUserDataRemainTime uses as the level NPCs need. Enumerable.Min throws when
            // there are no Npc events.
            _NpcAppearDinerLevel = TriggerEventDict.Values.Where(x => x.TriggerEventType == "Npc").Min(x => x.StartDinerLevel);
        }

        public void UpdateGameProgress(float time)
        {
			// TryEnter does not wait. If another thread is inside, this call's time is dropped,
			// not queued.
			if (Monitor.TryEnter(gameProgressLock))
			{
                try
                {
				    // The time is added to both counters; each updater below compares
				    // _currentGameTime with its own record's LastUpdateTime.
				    _currentSessionDuration += time;
				    _currentGameTime += time;

				    // Each updater ticks at most once per call, so a long frame or pause never
				    // makes a timer run down several steps at once.
				    UpdateUserDataRemainTime();
				    UpdateUserCookSpotRemainTime();
				    UpdateUserShopGachaRemainTime();
				    UpdateUserBuffRemainTime();
				    UpdatePetCustomizationSpotRemainTime();
				    UpdateUserChefChallengeRecipeRemainTime();
					UpdateUserEventChallengeRecipeRemainTime();
			        UpdateUserEventSeatRemainTime();
                    UpdateUserStarterPackRemainTime();
                }
                finally
                {
    			    Monitor.Exit(gameProgressLock);
                }
			}
		}

        private void UpdateUserDataRemainTime()
        {
            // A tick happens only when more than one unit has passed. LastUpdateTime then moves
            // forward by exactly 1, which keeps the fractional remainder. If it is more than two
            // units behind, it jumps to now and the missed time is dropped. Example: last 10.0 and
            // now 11.3 give last 11.0; now 14.5 gives last 14.5. The same pattern is repeated in
            // every updater below.
            if (_currentGameTime - UserData.LastUpdateTime > 1f)
            {
                UserData.LastUpdateTime = _currentGameTime - UserData.LastUpdateTime > 2f ? _currentGameTime : UserData.LastUpdateTime + 1f;

                // The NPC countdown runs only once the diner reaches the level from
                // InitUpdateConstraints, and only while no NPC is present.
                if (UserData.DinerLevel >= _NpcAppearDinerLevel && UserData.NpcAppearRemainTime > 0 && UserData.CurrentNpc == null)
                {
                    UserData.NpcAppearRemainTime--;
                    if (UserData.NpcAppearRemainTime == 0)
                    {
                        UserData.CurrentNpc = GetRandomNpc();
                        UserData.CurrentNpcId = UserData.CurrentNpc != null ? UserData.CurrentNpc.NpcId : 0;
                        if (UserData.CurrentNpc == null)
                        {
                            // When GetRandomNpc finds no NPC, CurrentNpcId is 0 and the countdown
                            // restarts at 10 ticks for another try.
                            UserData.NpcAppearRemainTime = 10;
                        }
                    }
                }

                if (UserData.ShopBuyRefreshRemainTime > 0)
                {
                    UserData.ShopBuyRefreshRemainTime--;
                    if (UserData.ShopBuyRefreshRemainTime == 0)
                    {
                        // This fires once, on the tick the countdown reaches 0; after that the
                        // countdown stays at 0 until something sets it again.
                        RefreshShop();
                    }
                }

                if (UserData.VideoEventRecoverTime > 0)
                {
                    UserData.VideoEventRecoverTime--;
                }

                if (UserData.VideoRetryRecoverTime > 0)
                {
                    UserData.VideoRetryRecoverTime--;
                }

                if (UserData.ServerEventId > 0)
                {
                    // The event's remaining time is copied from ServerEventService on every tick
                    // instead of being counted down here.
                    UserData.EventRemainTime = ServerEventService.GetEventRemainTime();
                }

                if (UserData.EventPackRemainTime > 0)
                {
                    UserData.EventPackRemainTime--;
                }

                if (UserData.PassiveGemRemainTime > 0)
                {
                    UserData.PassiveGemRemainTime--;
                }

                // UserData is saved on every tick that advances it, unlike the other timers, which
                // save every fifth value.
                UserDataDao.Save(UserData);
            }
        }

        private void UpdateUserCookSpotRemainTime()
        {
            lock (_cookLock)
            {
                foreach (var userCookSpot in UserCookSpotList)
                {
                    // Only spots in the Cook state count down. An Increase or Decrease option
                    // changes RemainTime under the same lock.
                    if (userCookSpot.RemainTime > 0 && userCookSpot.ActionType == CookActionType.Cook.ToString() &&
                        _currentGameTime - userCookSpot.LastUpdateTime > 1f)
                    {
                        userCookSpot.LastUpdateTime = _currentGameTime - userCookSpot.LastUpdateTime > 2f ? _currentGameTime : userCookSpot.LastUpdateTime + 1f;
                        // RushGem is computed for the value RemainTime is about to take, so it
                        // matches what the spot shows after this tick.
                        userCookSpot.RushGem = GetRushGem(userCookSpot.RemainTime - 1);
                        userCookSpot.RemainTime--;
                        // The spot is saved when it completes, and on every value that is a
                        // multiple of 5. Up to four ticks of progress live only in memory between
                        // saves.
                        if (userCookSpot.RemainTime == 0)
                        {
                            userCookSpot.ActionType = CookActionType.Complete.ToString();
                            UserCookSpotDao.Save(userCookSpot);
                        }
                        else if (userCookSpot.RemainTime % 5 == 0)
                        {
                            UserCookSpotDao.Save(userCookSpot);
                        }
                    }
                }
            }
        }

        private void UpdateUserShopGachaRemainTime()
        {
            lock (_gachaLock)
            {
                foreach (var userShopGacha in UserShopGachaList)
                {
                    // Energy refills one point per timer run until it reaches MaxEnergy.
                    if (userShopGacha.Energy < userShopGacha.MaxEnergy && userShopGacha.EnergyRefreshRemainTime > 0 &&
                        _currentGameTime - userShopGacha.LastUpdateTime > 1f)
                    {
                        userShopGacha.LastUpdateTime = _currentGameTime - userShopGacha.LastUpdateTime > 2f ? _currentGameTime : userShopGacha.LastUpdateTime + 1f;
                        userShopGacha.EnergyRefreshRemainTime--;
                        if (userShopGacha.EnergyRefreshRemainTime == 0)
                        {
                            // After each point, the timer restarts from
                            // GetShopGachaEnergyRefreshTime, and the record is saved.
                            userShopGacha.Energy++;
                            userShopGacha.EnergyRefreshRemainTime = GetShopGachaEnergyRefreshTime(userShopGacha.ShopGachaId);
                            UserShopGachaDao.Save(userShopGacha);
                        }
                        else if (userShopGacha.EnergyRefreshRemainTime % 5 == 0)
                        {
                            UserShopGachaDao.Save(userShopGacha);
                        }
                    }
                }
            }
        }

        private void UpdateUserBuffRemainTime()
        {
            lock (_buffLock)
            {
                foreach (var buff in UserBuffList)
                {
                    // Buffs have no end action here; they simply stop ticking once they reach 0.
                    if (buff.RemainTime > 0 && _currentGameTime - buff.LastUpdateTime > 1f)
                    {
                        buff.LastUpdateTime = _currentGameTime - buff.LastUpdateTime > 2f ? _currentGameTime : buff.LastUpdateTime + 1f;
                        buff.RemainTime--;
                        // The check includes 0, so the tick that ends a buff is always saved.
                        if (buff.RemainTime % 5 == 0)
                        {
                            UserBuffDao.Save(buff);
                        }
                    }
                }
            }
        }
        
        private void UpdatePetCustomizationSpotRemainTime()
        {
            // The pet spot's wait timer follows the same tick pattern and saves on multiples of 5,
            // including 0.
            if (PetCustomizationSpot.RemainPetWaitTime > 0 && _currentGameTime - PetCustomizationSpot.LastUpdateTime > 1f)
            {
                PetCustomizationSpot.LastUpdateTime = _currentGameTime - PetCustomizationSpot.LastUpdateTime > 2f ? _currentGameTime : PetCustomizationSpot.LastUpdateTime + 1f;
                PetCustomizationSpot.RemainPetWaitTime--;
                if (PetCustomizationSpot.RemainPetWaitTime % 5 == 0)
                {
                    UserCustomizationSpotDao.Save(PetCustomizationSpot);
                }
            }
        }

        private void UpdateUserChefChallengeRecipeRemainTime()
        {
            foreach (var userChefChallengeRecipe in UserChefChallengeRecipeList)
            {
                // This runs without any of the locks that the cook, gacha and buff updaters take.
                if (userChefChallengeRecipe.ShowHintRemainTime > 0 && _currentGameTime - userChefChallengeRecipe.LastUpdateTime > 1f)
                {
                    userChefChallengeRecipe.LastUpdateTime = _currentGameTime - userChefChallengeRecipe.LastUpdateTime > 2f ? _currentGameTime : userChefChallengeRecipe.LastUpdateTime + 1f;
                    userChefChallengeRecipe.ShowHintRemainTime--;
                    // When the countdown reaches 0, the hint is revealed through
                    // ShowHintUserRecipe, but only if the recipe exists and its hint is not shown
                    // yet.
                    if (userChefChallengeRecipe.ShowHintRemainTime == 0)
                    {
                        var userRecipe = GetUserRecipe(userChefChallengeRecipe.RecipeId);
                        if (userRecipe != null && !userRecipe.ShowHint)
                        {
                            ShowHintUserRecipe(userRecipe);
                        }
                    }
                    else if (userChefChallengeRecipe.ShowHintRemainTime % 5 == 0)
                    {
                        UserChefChallengeRecipeDao.Save(userChefChallengeRecipe);
                    }
                }
            }
        }

		/// <summary>
		/// This follows the same pattern as the chef challenge updater, applied to the event
		/// challenge recipe list.
		/// </summary>
		private void UpdateUserEventChallengeRecipeRemainTime()
		{
			foreach (var userEventChallengeRecipe in UserEventChallengeRecipeList)
			{
				if (userEventChallengeRecipe.ShowHintRemainTime > 0 && _currentGameTime - userEventChallengeRecipe.LastUpdateTime > 1f)
				{
					userEventChallengeRecipe.LastUpdateTime = _currentGameTime - userEventChallengeRecipe.LastUpdateTime > 2f ? _currentGameTime : userEventChallengeRecipe.LastUpdateTime + 1f;
					userEventChallengeRecipe.ShowHintRemainTime--;
					// At 0 this method reveals the hint without saving the challenge record;
					// saving happens only on other multiples of 5.
					if (userEventChallengeRecipe.ShowHintRemainTime == 0)
					{
						var userRecipe = GetUserRecipe(userEventChallengeRecipe.RecipeId);
						if (userRecipe != null && !userRecipe.ShowHint)
						{
							ShowHintUserRecipe(userRecipe);
						}
					}
					else if (userEventChallengeRecipe.ShowHintRemainTime % 5 == 0)
					{
						UserEventChallengeRecipeDao.Save(userEventChallengeRecipe);
					}
				}
			}
		}

        #endregion [ Update ]
    }
}
