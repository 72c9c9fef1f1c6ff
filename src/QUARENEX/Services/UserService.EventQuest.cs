/*
 * Runs the event-quest side of the user service: filling event seats with quests, rolling and
 * matching each seat's challenge recipes, turning event points into reward levels, and building
 * food-quiz questions. CheckUpdateEventSeat gets a quest from GetNextEventQuest, gives the seat a
 * guest and calls UpdateEventChallengeRecipeList, which sets a target for each slot of that seat.
 * A cooked dish is checked by CheckAssignEventChallengeRecipe, which completes at most one slot.
 * CompleteEventQuest pays out, puts the seat on cooldown and refills it. Everything shares
 * UserData and the cached lists, and each change is written back through the matching Dao.Save.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using System.Linq;
using QUARENEX.Models;
using QUARENEX.Business;
using UnityEngine;

namespace QUARENEX.Services
{
	public partial class UserService
	{
		/// <summary>
		/// Picks one pool entry for the event that the diner level has unlocked, taking whichever
		/// sorts first by SecureRandom.value, and returns null when nothing matches.
		/// </summary>
		public EventRecipePool GetRandomEventRecipePool(int eventId, string toolType = "")
		{
			EventRecipePool result;
			// A non-empty tool type keeps only recipes of exactly that tool. The default empty
			// string accepts any recipe whose tool HasUnlockedTool reports as unlocked.
			if (toolType != string.Empty)
			{
				result = (from x in this.EventRecipePoolList
				where x.EventId == eventId && x.UnlockDinerLevel <= this.UserData.DinerLevel && this.GetRecipe(x.RecipeId).ToolType == toolType
				orderby SecureRandom.value
				select x).FirstOrDefault<EventRecipePool>();
			}
			else
			{
				result = (from x in this.EventRecipePoolList
				where x.EventId == eventId && x.UnlockDinerLevel <= this.UserData.DinerLevel && this.HasUnlockedTool(this.GetRecipe(x.RecipeId).ToolType)
				orderby SecureRandom.value
				select x).FirstOrDefault<EventRecipePool>();
			}
			return result;
		}

		/// <summary>
		/// Loaded from EventTagPoolDao on first read and cached in _EventTagPoolList for every
		/// later call.
		/// </summary>
		[Preload]
		public List<EventTagPool> EventTagPoolList
		{
			get
			{
				if (this._EventTagPoolList == null)
				{
					this._EventTagPoolList = EventTagPoolDao.GetAll().ToList<EventTagPool>();
				}
				return this._EventTagPoolList;
			}
		}

		/// <summary>
		/// Same selection as GetRandomEventRecipePool, but filtered on the tag's TagType ("Region"
		/// or "Ingredient" in the calls below). Returns null if no tag qualifies.
		/// </summary>
		public EventTagPool GetRandomEventTagPool(int eventId, string tagType)
		{
			return (from x in this.EventTagPoolList
			where x.EventId == eventId && x.UnlockDinerLevel <= this.UserData.DinerLevel && this.GetTag(x.TagId).TagType == tagType
			orderby SecureRandom.value
			select x).FirstOrDefault<EventTagPool>();
		}

		/// <summary>
		/// Saves the zeroed points before touching seats. Each seat is then put into Cooldown with
		/// RemainTime 0, so the CheckUpdateEventSeat call right after it does not wait and can
		/// assign a fresh quest at once while a server event is running.
		/// </summary>
		public void DoResetEvent()
		{
			Debug.Log("reset event point/event seat");
			this.UserData.UserEventPoint = 0;
			this.UserData.EventPackEventId = 0;
			UserDataDao.Save(this.UserData);
			foreach (UserEventSeat userEventSeat in this.UserEventSeatList)
			{
				userEventSeat.EventQuest = null;
				userEventSeat.EventQuestId = 0;
				userEventSeat.Sequence = 0;
				userEventSeat.GuestId = 0;
				userEventSeat.ActionType = "Cooldown";
				userEventSeat.RemainTime = 0;
				UserEventSeatDao.Save(userEventSeat);
				this.CheckUpdateEventSeat(userEventSeat);
			}
		}

		/// <summary>
		/// Seats come in pairs, 1 with 2 and 3 with 4, and each pair draws from its own guest list.
		/// The draw skips this seat's current guest and its partner's guest. For example, seat 3
		/// with guest 5 and seat 4 with guest 7 draw from _secondGuestList without 5 and 7. An
		/// exhausted list, or any seat outside 1 to 4, gives 0.
		/// </summary>
		public int GetEventGuestId(UserEventSeat userEventSeat)
		{
			int result;
			if (userEventSeat.Seat == 1 || userEventSeat.Seat == 2)
			{
				UserEventSeat otherEventSeat = this.GetUserEventSeat((userEventSeat.Seat == 1) ? 2 : 1);
				result = (from x in this._firstGuestList
				where x != userEventSeat.GuestId && x != otherEventSeat.GuestId
				orderby SecureRandom.value
				select x).FirstOrDefault<int>();
			}
			else
			{
				if (userEventSeat.Seat == 3 || userEventSeat.Seat == 4)
				{
					UserEventSeat otherEventSeat2 = this.GetUserEventSeat((userEventSeat.Seat == 3) ? 4 : 3);
					result = (from x in this._secondGuestList
					where x != userEventSeat.GuestId && x != otherEventSeat2.GuestId
					orderby SecureRandom.value
					select x).FirstOrDefault<int>();
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Does nothing without a server event; otherwise runs the per-seat check on each seat.
		/// </summary>
		public void CheckUpdateAllEventSeat()
		{
			if (this.HasServerEvent())
			{
				foreach (UserEventSeat userEventSeat in this.UserEventSeatList)
				{
					this.CheckUpdateEventSeat(userEventSeat);
				}
			}
		}

		/// <summary>
		/// A seat is only touched when its EventSeat is unlocked at the current diner level and it
		/// is not in a cooldown that still has time left. For example, Cooldown with RemainTime 30
		/// is skipped, while Cooldown with 0 gets a new quest.
		/// </summary>
		public void CheckUpdateEventSeat(UserEventSeat userEventSeat)
		{
			if (this.HasServerEvent())
			{
				if (userEventSeat.EventSeat.UnlockDinerLevel <= this.UserData.DinerLevel)
				{
					if (userEventSeat.ActionType != "Cooldown" || userEventSeat.RemainTime <= 0)
					{
						// An Active seat whose quest belongs to the current server event keeps
						// that quest. Passing 0 only reloads its challenge slots without
						// re-rolling them.
						if (userEventSeat.ActionType == "Active" && userEventSeat.EventQuest != null && userEventSeat.EventId == this.UserData.ServerEvent.EventId)
						{
							this.UpdateEventChallengeRecipeList(userEventSeat.Seat, 0);
						}
						else
						{
							// Any other seat draws a new quest. If none comes back, only the
							// warning is logged: the seat's other fields and its saved state stay
							// as they were.
							userEventSeat.EventQuest = this.GetNextEventQuest(userEventSeat);
							if (userEventSeat.EventQuest == null)
							{
								EventSequence eventSequence = this.GetEventSequence(userEventSeat);
								Debug.LogWarning(string.Concat(new object[]
								{
									"one or less event quest for seat ",
									userEventSeat.Seat,
									" at diner level ",
									this.UserData.DinerLevel,
									" with difficulty ",
									eventSequence.Difficulty
								}));
							}
							else
							{
								// The guest is chosen while GuestId still holds the old guest, so
								// the new guest differs from it. The slots are bound to the new
								// quest before the seat is marked Active and saved.
								userEventSeat.EventId = this.UserData.ServerEventId;
								userEventSeat.EventQuestId = userEventSeat.EventQuest.EventQuestId;
								userEventSeat.GuestId = this.GetEventGuestId(userEventSeat);
								this.UpdateEventChallengeRecipeList(userEventSeat.Seat, userEventSeat.EventQuestId);
								userEventSeat.ActionType = "Active";
								UserEventSeatDao.Save(userEventSeat);
								Debug.Log(string.Concat(new object[]
								{
									"EventSeat ",
									userEventSeat.Seat,
									" updated with EventQuest ",
									userEventSeat.EventQuestId
								}));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works in two modes. A positive updateEventQuestId rebinds every slot of the seat to that
		/// quest, rolls new targets and resets hint, shiny and completed. Zero reloads each slot's
		/// definition from its stored EventQuestId and fills in only missing targets. Every slot is
		/// saved, and a slot with no definition is wiped.
		/// </summary>
		public void UpdateEventChallengeRecipeList(int seat, int updateEventQuestId = 0)
		{
			List<UserEventChallengeRecipe> userEventChallengeRecipeList = this.GetUserEventChallengeRecipeList(seat);
			foreach (UserEventChallengeRecipe userEventChallengeRecipe in userEventChallengeRecipeList)
			{
				if (updateEventQuestId > 0)
				{
					userEventChallengeRecipe.EventChallengeRecipe = this.GetEventChallengeRecipe(updateEventQuestId, userEventChallengeRecipe.Slot);
					userEventChallengeRecipe.EventQuestId = updateEventQuestId;
				}
				else
				{
					userEventChallengeRecipe.EventChallengeRecipe = this.GetEventChallengeRecipe(userEventChallengeRecipe.EventQuestId, userEventChallengeRecipe.Slot);
				}
				if (userEventChallengeRecipe.EventChallengeRecipe != null)
				{
					// On a refresh (0), completed slots keep whatever target and result they
					// already have.
					if (updateEventQuestId > 0 || updateEventQuestId == 0 && !userEventChallengeRecipe.Completed)
					{
						string chefChallengeType = userEventChallengeRecipe.EventChallengeRecipe.ChefChallengeType;
						switch (chefChallengeType)
						{
						case "SpecificDish":
						case "RandomOwnedDish":
						case "NewDish":
						case "Dish":
							Debug.LogWarning("ChallengeType " + chefChallengeType + " should not exist in EventChallengeRecipe");
							break;
						case "EventDish":
						{
							// In refresh mode an already chosen recipe is kept, so reloading the
							// seat does not re-roll it.
							if (userEventChallengeRecipe.Recipe != null && updateEventQuestId == 0)
							{
								break;
							}
							if (userEventChallengeRecipe.EventChallengeRecipe.ToolType != string.Empty)
							{
								// EventDish draws from all recipes tagged with the current server
								// event and unlocked at the diner level, using the same tool rule
								// as the pool lookup. If none match, Recipe and RecipeId end up
								// null and 0.
								userEventChallengeRecipe.Recipe = (from x in this.RecipeDict.Values
								where x.EventId == this.UserData.ServerEventId && x.UnlockDinerLevel <= this.UserData.DinerLevel && x.ToolType == userEventChallengeRecipe.EventChallengeRecipe.ToolType
								orderby SecureRandom.value
								select x).FirstOrDefault<Recipe>();
							}
							else
							{
								userEventChallengeRecipe.Recipe = (from x in this.RecipeDict.Values
								where x.EventId == this.UserData.ServerEventId && x.UnlockDinerLevel <= this.UserData.DinerLevel && this.HasUnlockedTool(x.ToolType)
								orderby SecureRandom.value
								select x).FirstOrDefault<Recipe>();
							}
							userEventChallengeRecipe.RecipeId = ((userEventChallengeRecipe.Recipe != null) ? userEventChallengeRecipe.Recipe.RecipeId : 0);
							break;
						}
						case "EventPoolDish":
						{
							if (userEventChallengeRecipe.Recipe != null && updateEventQuestId == 0)
							{
								break;
							}
							// EventPoolDish draws through the event's recipe pool instead of the
							// whole recipe table.
							EventRecipePool randomEventRecipePool = this.GetRandomEventRecipePool(this.UserData.ServerEventId, userEventChallengeRecipe.EventChallengeRecipe.ToolType);
							userEventChallengeRecipe.Recipe = ((randomEventRecipePool != null) ? this.GetRecipe(randomEventRecipePool.RecipeId) : null);
							userEventChallengeRecipe.RecipeId = ((userEventChallengeRecipe.Recipe != null) ? userEventChallengeRecipe.Recipe.RecipeId : 0);
							break;
						}
						case "EventRegionDish":
						{
							// Region and ingredient challenges target a tag plus a tool type
							// rather than a recipe, so RecipeId is cleared below. A TagId above 0
							// means the tag was already rolled and a refresh keeps it.
							if (userEventChallengeRecipe.TagId > 0 && updateEventQuestId == 0)
							{
								break;
							}
							EventTagPool randomEventTagPool = this.GetRandomEventTagPool(this.UserData.ServerEventId, "Region");
							userEventChallengeRecipe.TagId = ((randomEventTagPool != null) ? randomEventTagPool.TagId : 0);
							// A definition without a tool type gets a random unlocked tool, and a
							// warning is logged because this type is expected to name one.
							if (userEventChallengeRecipe.EventChallengeRecipe.ToolType == string.Empty)
							{
								userEventChallengeRecipe.ToolType = this.GetRandomUnlockedToolType();
								Debug.LogWarning("EventRegionDish should not implement random tool");
							}
							else
							{
								userEventChallengeRecipe.ToolType = userEventChallengeRecipe.EventChallengeRecipe.ToolType;
							}
							userEventChallengeRecipe.Recipe = null;
							userEventChallengeRecipe.RecipeId = 0;
							break;
						}
						case "EventIngredientDish":
						{
							if (userEventChallengeRecipe.TagId > 0 && updateEventQuestId == 0)
							{
								break;
							}
							EventTagPool randomEventTagPool = this.GetRandomEventTagPool(this.UserData.ServerEventId, "Ingredient");
							userEventChallengeRecipe.TagId = ((randomEventTagPool != null) ? randomEventTagPool.TagId : 0);
							// Same rule as the region case but without the warning: an empty
							// definition tool type means a random unlocked tool.
							if (userEventChallengeRecipe.EventChallengeRecipe.ToolType == string.Empty)
							{
								userEventChallengeRecipe.ToolType = this.GetRandomUnlockedToolType();
							}
							else
							{
								userEventChallengeRecipe.ToolType = userEventChallengeRecipe.EventChallengeRecipe.ToolType;
							}
							userEventChallengeRecipe.Recipe = null;
							userEventChallengeRecipe.RecipeId = 0;
							break;
						}
						// Other types, such as ShinyDish and MagicPowderDish, which
						// CheckAssignEventChallengeRecipe handles, have no target recipe.
						default:
							userEventChallengeRecipe.Recipe = null;
							userEventChallengeRecipe.RecipeId = 0;
							break;
						}
					}
					// Only a new quest resets the slot's progress. The hint countdown starts from
					// the recipe's ShowHintTime only when the user has the target recipe and its
					// hint is not yet shown; otherwise it is 0.
					if (updateEventQuestId > 0)
					{
						UserRecipe userRecipe = this.GetUserRecipe(userEventChallengeRecipe.RecipeId);
						if (userRecipe != null && !userRecipe.ShowHint)
						{
							userEventChallengeRecipe.ShowHintRemainTime = userRecipe.Recipe.ShowHintTime;
						}
						else
						{
							userEventChallengeRecipe.ShowHintRemainTime = 0;
						}
						userEventChallengeRecipe.Shiny = false;
						userEventChallengeRecipe.Completed = false;
					}
					UserEventChallengeRecipeDao.Save(userEventChallengeRecipe);
				}
				else
				{
					// With no challenge definition for this slot, every target and progress field
					// is cleared so the slot counts as empty everywhere else.
					userEventChallengeRecipe.RecipeId = 0;
					userEventChallengeRecipe.Recipe = null;
					userEventChallengeRecipe.ToolType = string.Empty;
					userEventChallengeRecipe.TagId = 0;
					userEventChallengeRecipe.ShowHintRemainTime = 0;
					userEventChallengeRecipe.Shiny = false;
					userEventChallengeRecipe.Completed = false;
					UserEventChallengeRecipeDao.Save(userEventChallengeRecipe);
				}
			}
		}

		/// <summary>
		/// The customization bonus is cast to int, which drops any fraction. For example, a base of
		/// 10 and a bonus of 2.7 give 12. EventQuest must still be set.
		/// </summary>
		public int GetEarnEventPoint(UserEventSeat userEventSeat)
		{
			return userEventSeat.EventQuest.EarnEventPoint + (int)this.GetCustomizationBonus("BonusEventPoint", 0);
		}

		/// <summary>
		/// Points and coins are read before EventQuest is cleared, because GetEarnEventPoint needs
		/// it. RemainTime 0 lets the following CheckUpdateEventSeat refill the seat straight away.
		/// The completed-quest flag is recomputed last, after the refill.
		/// </summary>
		public void CompleteEventQuest(UserEventSeat userEventSeat)
		{
			this.EarnEventPoint(this.GetEarnEventPoint(userEventSeat));
			this.EarnCoin(userEventSeat.EventQuest.EarnCoin);
			userEventSeat.EventQuest = null;
			userEventSeat.EventQuestId = 0;
			userEventSeat.RemainTime = 0;
			userEventSeat.ActionType = "Cooldown";
			UserEventSeatDao.Save(userEventSeat);
			this.CheckUpdateEventSeat(userEventSeat);
			this.UpdateHasCompletedEventQuest();
		}

		/// <summary>
		/// Collects as many reward levels as the points cover and returns their level numbers. For
		/// example, with 250 points, a next level costing 100 and one after it costing 120: the
		/// first pass leaves 150, the second leaves 30, and the loop stops. It also stops when
		/// NextEventReward becomes null.
		/// </summary>
		public List<int> CheckCollectEventReward()
		{
			List<int> list = new List<int>();
			while (this.UserData.NextEventReward != null && this.UserData.UserEventPoint >= this.UserData.NextEventReward.RequireEventPoint)
			{
				list.Add(this.UserData.NextEventReward.Level);
				this.EarnRewardGroup(this.UserData.NextEventReward.RewardGroup, false);
				// CurrentEventRewardLevel is only raised at the end of the pass. Here +1 is the
				// level being collected, and the lookup below uses +2 for the level after it.
				this.CheckUpdateEventLevelFinish(this.UserData.NextEventReward.EventId, this.UserData.CurrentEventRewardLevel + 1);
				this.UserData.UserEventPoint -= this.UserData.NextEventReward.RequireEventPoint;
				this.UserData.NextEventReward = this.GetEventReward(this.UserData.ServerEventId, this.UserData.CurrentEventRewardLevel + 2);
				this.UserData.CurrentEventRewardLevel++;
				UserDataDao.Save(this.UserData);
				this.CheckUpdateUserEventRecord(this.UserData.ServerEventId, this.UserData.CurrentEventRewardLevel);
			}
			return list;
		}

		/// <summary>
		/// Unlike completion, skipping stamps LastUpdateTime and starts a real cooldown: the
		/// EventSeatRefreshTime config value, or 3 when _CheatEventSeatCooldown is set. The seat's
		/// slots are detached from the quest and saved before the refresh, which reloads them from
		/// their now-zero EventQuestId.
		/// </summary>
		public void SkipEventQuest(UserEventSeat userEventSeat)
		{
			userEventSeat.EventQuest = null;
			userEventSeat.EventQuestId = 0;
			userEventSeat.LastUpdateTime = this._currentGameTime;
			userEventSeat.RemainTime = (int)(this._CheatEventSeatCooldown ? 3f : this.GetGeneralConfig("EventSeatRefreshTime"));
			userEventSeat.ActionType = "Cooldown";
			UserEventSeatDao.Save(userEventSeat);
			List<UserEventChallengeRecipe> userEventChallengeRecipeList = this.GetUserEventChallengeRecipeList(userEventSeat.Seat);
			foreach (UserEventChallengeRecipe userEventChallengeRecipe in userEventChallengeRecipeList)
			{
				userEventChallengeRecipe.EventChallengeRecipe = null;
				userEventChallengeRecipe.EventQuestId = 0;
				UserEventChallengeRecipeDao.Save(userEventChallengeRecipe);
			}
			this.UpdateEventChallengeRecipeList(userEventSeat.Seat, 0);
		}

		/// <summary>
		/// Gives the priority used to sort slots in CheckAssignEventChallengeRecipe, where higher
		/// values are tried first. EventDish (12) comes before ShinyDish (10), and unknown types
		/// (0) come last.
		/// </summary>
		private int GetEventChallengeTypeCheckOrder(EventChallengeRecipe eventChallengRecipe)
		{
			string chefChallengeType = eventChallengRecipe.ChefChallengeType;
			string text = chefChallengeType;
			int result;
			if (!(text == "EventDish"))
			{
				if (!(text == "EventPoolDish"))
				{
					if (!(text == "ShinyDish"))
					{
						if (!(text == "MagicPowderDish"))
						{
							if (!(text == "EventRegionDish"))
							{
								if (!(text == "EventIngredientDish"))
								{
									result = 0;
								}
								else
								{
									result = 7;
								}
							}
							else
							{
								result = 8;
							}
						}
						else
						{
							result = 9;
						}
					}
					else
					{
						result = 10;
					}
				}
				else
				{
					result = 11;
				}
			}
			else
			{
				result = 12;
			}
			return result;
		}

		/// <summary>
		/// Returns null when no server event is running or no reward level is left to earn.
		/// Otherwise it walks the incomplete slots of all seats by priority, then by slot, and
		/// completes and returns the first one the dish satisfies, so at most one slot is filled
		/// per call.
		/// </summary>
		public UserEventChallengeRecipe CheckAssignEventChallengeRecipe(UserRecipe userRecipe, bool shiny, bool withMagicPowder)
		{
			UserEventChallengeRecipe result;
			if (!this.HasServerEvent())
			{
				result = null;
			}
			else
			{
				if (this.UserData.NextEventReward == null)
				{
					result = null;
				}
				else
				{
					foreach (UserEventChallengeRecipe userEventChallengeRecipe in (from x in this.UserEventChallengeRecipeList
					where x.EventChallengeRecipe != null && !x.Completed
					orderby this.GetEventChallengeTypeCheckOrder(x.EventChallengeRecipe) descending, x.Slot
					select x).ToList<UserEventChallengeRecipe>())
					{
						string chefChallengeType = userEventChallengeRecipe.EventChallengeRecipe.ChefChallengeType;
						if (chefChallengeType != null)
						{
							// Region and ingredient slots, along with shiny and magic-powder
							// slots, are checked in this branch. EventDish and EventPoolDish, in
							// the else branch, need exactly the target recipe at or above the
							// required rating.
							if (!(chefChallengeType == "EventDish") && !(chefChallengeType == "EventPoolDish"))
							{
								if (chefChallengeType == "ShinyDish")
								{
									// A shiny slot needs only a shiny dish. Neither the recipe nor
									// the rating is checked.
									if (shiny)
									{
										this.AssignEventChallengeRecipe(userEventChallengeRecipe, userRecipe, shiny);
										return userEventChallengeRecipe;
									}
								}
								else if (chefChallengeType == "MagicPowderDish")
								{
									if (withMagicPowder && userRecipe.Rating >= userEventChallengeRecipe.EventChallengeRecipe.Rating)
									{
										this.AssignEventChallengeRecipe(userEventChallengeRecipe, userRecipe, shiny);
										return userEventChallengeRecipe;
									}
								}
								else if (chefChallengeType == "EventRegionDish" || chefChallengeType == "EventIngredientDish")
								{
									// A TagId of 0 or an empty ToolType on the slot matches any
									// dish. A set tag or tool must be carried by the dish, and the
									// rating must still reach the requirement.
									if (userEventChallengeRecipe.TagId <= 0 || userRecipe.TagList.Any((Tag x) => x.TagId == userEventChallengeRecipe.TagId))
									{
										if (string.IsNullOrEmpty(userEventChallengeRecipe.ToolType) || userRecipe.Recipe.ToolType == userEventChallengeRecipe.ToolType)
										{
											if (userRecipe.Rating >= userEventChallengeRecipe.EventChallengeRecipe.Rating)
											{
												this.AssignEventChallengeRecipe(userEventChallengeRecipe, userRecipe, shiny);
												return userEventChallengeRecipe;
											}
										}
									}
								}
							}
							else
							{
								if (userRecipe.RecipeId == userEventChallengeRecipe.RecipeId && userRecipe.Rating >= userEventChallengeRecipe.EventChallengeRecipe.Rating)
								{
									this.AssignEventChallengeRecipe(userEventChallengeRecipe, userRecipe, shiny);
									return userEventChallengeRecipe;
								}
							}
						}
					}
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the recipe actually cooked, overwriting any rolled target, then marks the slot
		/// completed and saves it.
		/// </summary>
		public void AssignEventChallengeRecipe(UserEventChallengeRecipe userEventChallengeRecipe, UserRecipe userRecipe, bool shiny)
		{
			userEventChallengeRecipe.Recipe = userRecipe.Recipe;
			userEventChallengeRecipe.RecipeId = userRecipe.RecipeId;
			userEventChallengeRecipe.Shiny = shiny;
			userEventChallengeRecipe.Completed = true;
			UserEventChallengeRecipeDao.Save(userEventChallengeRecipe);
		}

		/// <summary>
		/// Sets the flag true as soon as any Active seat has no unfinished defined slot, and false
		/// otherwise. The flag is not saved here.
		/// </summary>
		public void UpdateHasCompletedEventQuest()
		{
			foreach (UserEventSeat userEventSeat in this.UserEventSeatList)
			{
				if (userEventSeat.ActionType == "Active")
				{
					if (!this.UserEventChallengeRecipeList.Any((UserEventChallengeRecipe x) => x.Seat == userEventSeat.Seat && x.EventChallengeRecipe != null && !x.Completed))
					{
						this.UserData.HasCompletedEventQuest = true;
						return;
					}
				}
			}
			this.UserData.HasCompletedEventQuest = false;
		}

		/// <summary>
		/// Loaded from FoodQuizConfigDao on first read and then cached.
		/// </summary>
		[Preload]
		public List<FoodQuizConfig> FoodQuizConfigList
		{
			get
			{
				if (this._FoodQuizConfigList == null)
				{
					this._FoodQuizConfigList = FoodQuizConfigDao.GetAll().ToList<FoodQuizConfig>();
				}
				return this._FoodQuizConfigList;
			}
		}

		/// <summary>
		/// Needs at least three unlocked recipes and a config for the current NPC whose diner-level
		/// range, inclusive at both ends, contains the user's level.
		/// </summary>
		public bool CanStartFoodQuiz()
		{
			bool result;
			if ((from x in this.UserRecipeDict.Values
			where x.IsUnlocked
			select x).Count<UserRecipe>() < 3)
			{
				result = false;
			}
			else
			{
				result = (from x in this.FoodQuizConfigList
				where x.StartDinerLevel <= this.UserData.DinerLevel && this.UserData.DinerLevel <= x.EndDinerLevel && x.NpcId == this.UserData.CurrentNpcId
				select x).Any<FoodQuizConfig>();
			}
			return result;
		}

		/// <summary>
		/// Uses the first config matching the same checks as CanStartFoodQuiz and reads its
		/// RecipeCount, so a matching config has to exist.
		/// </summary>
		public FoodQuizQuestionData GetFoodQuizQuestionData()
		{
			FoodQuizQuestionData foodQuizQuestionData = default(FoodQuizQuestionData);
			foodQuizQuestionData.FoodQuizConfig = (from x in this.FoodQuizConfigList
			where x.StartDinerLevel <= this.UserData.DinerLevel && this.UserData.DinerLevel <= x.EndDinerLevel && x.NpcId == this.UserData.CurrentNpcId
			select x).FirstOrDefault<FoodQuizConfig>();
			// Keeps only unlocked recipes from tag groups with at least RecipeCount unlocked
			// members. For example, with RecipeCount 3, a group of 4 is kept and a group of 2 is
			// dropped.
			List<UserRecipe> quizRecipeList = (from x in (from x in this.UserRecipeDict.Values
			where x.IsUnlocked
			group x by x.Recipe.TagGroup into g
			where g.Count<UserRecipe>() >= foodQuizQuestionData.FoodQuizConfig.RecipeCount
			select g).SelectMany((IGrouping<int, UserRecipe> x) => x)
			select x).ToList<UserRecipe>();
			if (quizRecipeList.Count > 0)
			{
				// The question's tags are up to two tags of one recipe drawn from those groups.
				foodQuizQuestionData.TagList = (from x in quizRecipeList.OrderBy((UserRecipe x) => SecureRandom.value).First<UserRecipe>().TagList
				orderby SecureRandom.value
				select x).Take(2).ToList<Tag>();
				int recipeCount = foodQuizQuestionData.FoodQuizConfig.RecipeCount;
				foodQuizQuestionData.RecipeList = new List<List<UserRecipe>>();
				// These shared lists are cleared for each quiz so that no recipe is reused as a
				// correct answer, or as a wrong answer, across the quiz's questions.
				this._correctAnswerList.Clear();
				this._wrongAnswerList.Clear();
				// Each of the RecipeCount questions gets one matching recipe and up to two
				// non-matching ones. When unused candidates run out, a question simply gets fewer
				// entries.
				for (int i = 0; i < recipeCount; i++)
				{
					List<UserRecipe> questionRecipeList = new List<UserRecipe>();
					foreach (UserRecipe userRecipe in from x in this.UserRecipeDict.Values
					where x.IsUnlocked
					orderby SecureRandom.value
					select x)
					{
						if (this.MatchTagList(userRecipe.Recipe, foodQuizQuestionData.TagList) && !this._correctAnswerList.Contains(userRecipe))
						{
							this._correctAnswerList.Add(userRecipe);
							questionRecipeList.Add(userRecipe);
							break;
						}
					}
					int remainWrongCount = 2;
					foreach (UserRecipe wrongUserRecipe in from x in this.UserRecipeDict.Values
					where x.IsUnlocked
					orderby SecureRandom.value
					select x)
					{
						if (!this.MatchTagList(wrongUserRecipe.Recipe, foodQuizQuestionData.TagList) && !this._wrongAnswerList.Contains(wrongUserRecipe))
						{
							this._wrongAnswerList.Add(wrongUserRecipe);
							questionRecipeList.Add(wrongUserRecipe);
							remainWrongCount--;
							if (remainWrongCount == 0)
							{
								break;
							}
						}
					}
					foodQuizQuestionData.RecipeList.Add(questionRecipeList);
				}
			}
			else
			{
				Debug.LogWarning("no available recipe for FoodQuizConfig with recipe count " + foodQuizQuestionData.FoodQuizConfig.RecipeCount);
			}
			return foodQuizQuestionData;
		}

		/// <summary>
		/// The setter only writes when the value actually changes.
		/// </summary>
		public string CurrentLanguage
		{
			get
			{
				return this._CurrentLanguage;
			}
			set
			{
				if (this._CurrentLanguage != value)
				{
					this._CurrentLanguage = value;
				}
			}
		}
	}
}
