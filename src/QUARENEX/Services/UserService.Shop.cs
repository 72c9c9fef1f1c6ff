/*
 * Manages the player's ingredient stock and the shop's gacha energy, random gacha draws, buy slots
 * and player-skill bonuses. Catalog tables are loaded lazily into cached lists or dictionaries,
 * and the player-owned records get links back to their catalog rows as they load. The Init methods
 * create any missing player record from its catalog row, save it and append it to the cached
 * collection. Several random picks use the same weighted walk over rows whose diner-level range
 * contains the current level. Player-skill updates write shared fields (BonusShopGachaStep,
 * RefreshTimeBuff) that the gacha step, refresh timer and energy cap later read.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models;
using QUARENEX.Business;
using System;
using Melsatra;

namespace QUARENEX.Services {
	public partial class UserService {

		#region Ingredient
		/// <summary>
		/// Matches on type and on Rarity, so the rating argument is compared against the catalog
		/// rarity; returns null when no owned record matches.
		/// </summary>
		public UserIngredient GetUserIngredient(string ingredientType, int rating) {
			return UserIngredientList.FirstOrDefault(x => x.Ingredient.IngredientType == ingredientType && x.Ingredient.Rarity == rating);
		}

		/// <summary>
		/// Capacity check against the sum over all ingredients. With a capacity of 50 and 49 units
		/// held it returns true, so it only guarantees room for one more unit; EarnIngredient
		/// itself does not check capacity.
		/// </summary>
		public bool CanEarnIngredient() {
			return GetTotalIngredientQuantity() < UserData.CurrentInventoryLevel.Count;
		}

		/// <summary>
		/// Adds to an existing record and saves it; an unknown id only logs a warning, and nothing
		/// is created.
		/// </summary>
		public void EarnIngredient(int ingredientId, int quantity = 1) {
			UserIngredient userIngredient = GetUserIngredient (ingredientId);
			if (userIngredient != null) {
				userIngredient.Quantity += quantity;
				UserIngredientDao.Save (userIngredient);
			} else {
				Debug.LogWarning ("ingredient not found, id: " + ingredientId);
			}
		}

		public bool CanSpendIngredient(int ingredientId, int quantity) {
			
			return GetUserIngredient (ingredientId).Quantity >= quantity;
		}

		/// <summary>
		/// No lower bound is applied here; CanSpendIngredient is the separate check for this.
		/// </summary>
		public void SpendIngredient(int ingredientId, int quantity) {
			UserIngredient userIngredient = GetUserIngredient (ingredientId);
			if (userIngredient != null) {
				userIngredient.Quantity -= quantity;
				UserIngredientDao.Save (userIngredient);
			} else {
				Debug.LogWarning ("ingredient not found, id: " + ingredientId);
			}
		}

		/// <summary>
		/// Sets the discovered flag and saves; the id is expected to have a record, which
		/// InitUserIngredient creates for every catalog ingredient.
		/// </summary>
		public void DiscoverIngredient(int ingredientId) {
			UserIngredient userIngredient = GetUserIngredient (ingredientId);
			userIngredient.PatternDiscovered = true;
			UserIngredientDao.Save (userIngredient);
		}

		public int GetTotalIngredientQuantity() {
			return UserIngredientList.Sum (x => x.Quantity);
		}

		/// <summary>
		/// For each catalog ingredient without a player record, creates one with the catalog's
		/// starting quantity and marked new. The record is saved and cached, and then linked to its
		/// catalog row so later lookups by type and rarity work on it.
		/// </summary>
		public void InitUserIngredient() {
			foreach (var ingredient in IngredientList) {
				var userIngredient = GetUserIngredient(ingredient.IngredientId);
				if (userIngredient == null) {
					userIngredient = new UserIngredient {
						IngredientId = ingredient.IngredientId,
						Quantity = ingredient.InitQuantity,
						IsNew = true,
						PatternDiscovered = false,
					};
					UserIngredientDao.Create (userIngredient);
					UserIngredientList.Add (userIngredient);
					userIngredient.Ingredient = ingredient;
				}
			}
		}

		/// <summary>
		/// Clears the new marker, saving only when the flag actually changes, so repeat reads cost
		/// no write.
		/// </summary>
		public void ReadUserIngredient(UserIngredient userIngredient) {
			if (userIngredient.IsNew) {
				userIngredient.IsNew = false;
				UserIngredientDao.Save (userIngredient);
			}
		}
		#endregion
			
		#region Shop Gacha
		[Preload]
		public List<ShopGacha> ShopGachaList {
			get {
				if (_ShopGachaList == null) {
					_ShopGachaList = ShopGachaDao.GetAll().ToList();
				}

				return _ShopGachaList;
			}


		}

		public ShopGacha GetShopGacha(int shopGachaId) {
			return ShopGachaList.FirstOrDefault(x => x.ShopGachaId == shopGachaId);
		}

		/// <summary>
		/// Normal gachas (EventId 0) get the customization reduction; event gachas use the raw
		/// time. For example, 600 with a 0.25 bonus gives Math.Round(450) = 450.
		/// </summary>
		public int GetShopGachaEnergyRefreshTime(int shopGachaId) {
			ShopGacha shopGacha = GetShopGacha (shopGachaId);
			switch (shopGacha.EventId) {
			case 0:
				float reduceBonus = GetCustomizationBonus (BonusType.ReduceEnergyRecoverTime);
				return (int)Math.Round (shopGacha.RefillEnergyTime* (1 - reduceBonus));
			default:
				return shopGacha.RefillEnergyTime;
			}
		}

		/// <summary>
		/// On first load each record is linked to its gacha and given a cap. That cap is the
		/// diner-level energy for normal gachas and the event's energy otherwise, with no skill or
		/// customization bonus added; GetShopGachaMaxEnergy adds those.
		/// </summary>
		[Preload]
		public List<UserShopGacha> UserShopGachaList {
			get {
				if (_UserShopGachaList == null) {
					_UserShopGachaList = UserShopGachaDao.GetAll().ToList();
					foreach (var userShopGacha in _UserShopGachaList) {
						userShopGacha.ShopGacha = GetShopGacha(userShopGacha.ShopGachaId);
						switch (userShopGacha.ShopGacha.EventId) {
							case 0:
								userShopGacha.MaxEnergy = UserData.CurrentDinerLevel.NormalGachaEnergy;
								break;
							default:
								userShopGacha.MaxEnergy = userShopGacha.ShopGacha.EventGachaEnergy;
								break;
						}
					}
				}

				return _UserShopGachaList;
			}
		}

		public UserShopGacha GetUserShopGacha(int shopGachaId) {
			return UserShopGachaList.FirstOrDefault(x => x.ShopGachaId == shopGachaId);
		}

		public UserShopGacha GetUserShopGachaByEventId(int eventId) {
			return UserShopGachaList.FirstOrDefault(x => x.ShopGacha.EventId == eventId);
		}

		/// <summary>
		/// Creates any missing gacha record starting at full energy and with a full refill timer.
		/// Afterwards, slots are filled only when they are unlocked and still empty, so slots
		/// created by InitUserShopSlot get filled only if it ran earlier.
		/// </summary>
		public void InitUserShopGacha() {

			foreach (var shopGacha in ShopGachaList) {
				var userShopGacha = GetUserShopGacha(shopGacha.ShopGachaId);
				if (userShopGacha == null) {
					userShopGacha = new UserShopGacha {
						ShopGachaId = shopGacha.ShopGachaId,
						EnergyRefreshRemainTime = GetShopGachaEnergyRefreshTime(shopGacha.ShopGachaId),
					};
					switch (shopGacha.EventId) {
					case 0:
						userShopGacha.MaxEnergy = userShopGacha.Energy = UserData.CurrentDinerLevel.NormalGachaEnergy;
						break;
					default:
						userShopGacha.MaxEnergy = userShopGacha.Energy = shopGacha.EventGachaEnergy;
						break;
					}
					UserShopGachaDao.Create (userShopGacha);
					UserShopGachaList.Add (userShopGacha);
					userShopGacha.ShopGacha = shopGacha;
				}
			}

			UpdateAllUserShopSlot (false);
		}

		/// <summary>
		/// Refills to whatever MaxEnergy currently holds, which skill updates may have raised.
		/// </summary>
		public void ResetShopGachaEnergy(UserShopGacha userShopGacha) {
			userShopGacha.Energy = userShopGacha.MaxEnergy;
			UserShopGachaDao.Save (userShopGacha);
		}

		/// <summary>
		/// At zero energy this does nothing and saves nothing.
		/// </summary>
		public void UseShopGachaEnergy(UserShopGacha userShopGacha) {
			if (userShopGacha.Energy > 0) {
				userShopGacha.Energy--;
				UserShopGachaDao.Save (userShopGacha);
			}
		}
		#endregion

		#region Shop Gacha Config
		[Preload]
		public List<ShopGachaConfig> ShopGachaConfigList {
			get {
				if (_ShopGachaConfigList == null) {
					_ShopGachaConfigList = ShopGachaConfigDao.GetAll().ToList();
				}

				return _ShopGachaConfigList;
			}
		}

		/// <summary>
		/// Targets the unlocked ingredient type with the lowest total held. Types are visited in
		/// random order and only a strictly smaller total replaces the current pick, so ties go to
		/// whichever comes first in that order. If no type totals under 10000, "Meat" is kept as
		/// the target.
		/// </summary>
		public List<GachaItemInfo> GetGachaIngredientList(int shopGachaId, ref int shopGachaConfigId) {

			string targetIngredientType = "Meat";
			int ingredientQuantity = 10000;
			foreach (var ingredientType in UserIngredientList.Where(x => x.Ingredient.UnlockDinerLevel <= UserData.DinerLevel).Select(x => x.Ingredient.IngredientType).Distinct().OrderBy(x => SecureRandom.value)) {
				var quantity = UserIngredientList.Where(x => x.Ingredient.IngredientType == ingredientType).Sum(x => x.Quantity);
				if (quantity < ingredientQuantity) {
					ingredientQuantity = quantity;
					targetIngredientType = ingredientType;
				}
			}

			// Rows for this gacha whose inclusive level range contains the diner level and that
			// offer the target type in either position.
			var shopGachaConfigList = ShopGachaConfigList
				.Where(x => x.ShopGachaId == shopGachaId
					&& x.StartDinerLevel <= UserData.DinerLevel && UserData.DinerLevel <= x.EndDinerLevel
					&& (x.IngredientType1 == targetIngredientType || x.IngredientType2 == targetIngredientType))
				.ToList();

			// Falls back to every row of this gacha in the level range when no row offers the
			// target type.
			if (shopGachaConfigList.Count == 0) {
				shopGachaConfigList = ShopGachaConfigList
					.Where(x => x.ShopGachaId == shopGachaId
						&& x.StartDinerLevel <= UserData.DinerLevel && !(UserData.DinerLevel > x.EndDinerLevel))
					.ToList();
			}

			var itemList = new List<GachaItemInfo>();

			// Weighted walk: with weights 3, 5 and 2 (total 10) and a random value of 0.55,
			// randomWeight is 5.5. That is more than 3, so 3 is subtracted to leave 2.5, which is
			// at most 5, and the second row is chosen. With no rows the loop never runs, the list
			// comes back empty and the ref id is left unchanged.
			var totalWeight = shopGachaConfigList.Sum(x => x.Weight);
			float randomWeight = SecureRandom.value * totalWeight;
			foreach (var gacha in shopGachaConfigList) {
				if (randomWeight <= gacha.Weight) {
					shopGachaConfigId = gacha.ShopGachaConfigId;
					var ingredient1 = GetIngredient(gacha.IngredientType1, gacha.IngredientRarity1);
					var ingredient2 = GetIngredient(gacha.IngredientType2, gacha.IngredientRarity2);
					// Puts the ingredient with the larger pattern area (height times width) first;
					// on equal area the first ingredient stays first.
					if (ingredient1.PatternHeight * ingredient1.PatternWidth <
						ingredient2.PatternHeight * ingredient2.PatternWidth) {
						itemList.Add(new GachaItemInfo {
							Ingredient = ingredient2,
							IngredientQuantity = gacha.IngredientQuantity2,
						});
						itemList.Add(new GachaItemInfo {
							Ingredient = ingredient1,
							IngredientQuantity = gacha.IngredientQuantity1,
						});
					}
					else {
						itemList.Add(new GachaItemInfo {
							Ingredient = ingredient1,
							IngredientQuantity = gacha.IngredientQuantity1,
						});
						itemList.Add(new GachaItemInfo {
							Ingredient = ingredient2,
							IngredientQuantity = gacha.IngredientQuantity2,
						});
					}
					break;
				}
				randomWeight -= gacha.Weight;
			}
				
			return itemList;
			
		}
		#endregion

		#region Shop Gacha Bonus
		[Preload]
		public List<ShopGachaBonus> ShopGachaBonusList {
			get {
				if (_ShopGachaBonusList == null) {
					_ShopGachaBonusList = ShopGachaBonusDao.GetAll().ToList();
				}

				return _ShopGachaBonusList;
			}
		}

		/// <summary>
		/// Same inclusive level filter and weighted walk as the ingredient draw; returns null when
		/// no row qualifies.
		/// </summary>
		public ShopGachaBonus GetShopGachaBonus(int shopGachaId) {
			var shopGachaBonusList = ShopGachaBonusList
				.Where(x => x.ShopGachaId == shopGachaId 
					&& x.StartDinerLevel <= UserData.DinerLevel && !(x.EndDinerLevel < UserData.DinerLevel))
				.ToList();
			
			var totalWeight = shopGachaBonusList.Sum(x => x.Weight);
			float randomWeight = SecureRandom.value * totalWeight;
			foreach (var gachaBonus in shopGachaBonusList) {
				if (randomWeight <= gachaBonus.Weight) {
					return gachaBonus;
				}
				randomWeight -= gachaBonus.Weight;
			}
			
			return null;
		}
		#endregion

		#region Shop Buy Config
		[Preload]
		public List<ShopBuyConfig> ShopBuyConfigList {
			get {
				if (_ShopBuyConfigList == null) {
					_ShopBuyConfigList = ShopBuyConfigDao.GetAll().ToList();
				}

				return _ShopBuyConfigList;
			}
		}

		public ShopBuyConfig GetShopBuyConfig(int shopBuyConfigId) {
			return ShopBuyConfigList.FirstOrDefault(x => x.ShopBuyConfigId == shopBuyConfigId);
		}
		#endregion

		#region Shop Slot
		[Preload]
		public List<ShopSlot> ShopSlotList {
			get {
				if (_ShopSlotList == null) {
					_ShopSlotList = ShopSlotDao.GetAll().ToList();
				}

				return _ShopSlotList;
			}
		}

		public ShopSlot GetShopSlot(int slot) {
			return ShopSlotList.FirstOrDefault(x => x.Slot == slot);
		}
		#endregion

		#region User Shop Slot
		/// <summary>
		/// Links each slot to its offer and its catalog slot. A ShopBuyConfigId of 0 means an empty
		/// slot and leaves ShopBuyConfig null, which UpdateAllUserShopSlot(false) treats as needing
		/// a fill.
		/// </summary>
		[Preload]
		public List<UserShopSlot> UserShopSlotList {
			get {
				if (_UserSlotList == null) {
					_UserSlotList = UserShopSlotDao.GetAll().ToList();

					foreach (var userShopSlot in _UserSlotList) {
						userShopSlot.ShopBuyConfig = userShopSlot.ShopBuyConfigId > 0 ? GetShopBuyConfig(userShopSlot.ShopBuyConfigId): null;
						userShopSlot.ShopSlot = GetShopSlot(userShopSlot.Slot);
					}
				}

				return _UserSlotList;
			}
		}

		public UserShopSlot GetUserShopSlot(int slot) {
			return UserShopSlotList.FirstOrDefault(x => x.Slot == slot);
		}


		/// <summary>
		/// New slots start empty with no price modifier. Unlock state is decided once from the
		/// diner level at creation and afterwards only changes through UnlockUserShopSlot.
		/// </summary>
		public void InitUserShopSlot() {
			foreach (var shopSlot in ShopSlotList) {
				var userShopSlot = GetUserShopSlot(shopSlot.Slot);
				if (userShopSlot == null) {
					userShopSlot = new UserShopSlot {
						Slot = shopSlot.Slot,
						ShopBuyConfigId = 0,
						IsUnlocked = (shopSlot.UnlockDinerLevel <= UserData.DinerLevel),
						PriceModifier = 0,
					};
					UserShopSlotDao.Create (userShopSlot);
					UserShopSlotList.Add (userShopSlot);
					userShopSlot.ShopSlot = shopSlot;
				}
			}
		}

		public void UnlockUserShopSlot(UserShopSlot userShopSlot) {
			userShopSlot.IsUnlocked = true;
			UserShopSlotDao.Save (userShopSlot);
		}

		/// <summary>
		/// Locked slots are never touched. With forceUpdate false, only unlocked empty slots get an
		/// offer. With the default of true, every unlocked slot is rerolled, and its price modifier
		/// and purchased flag are reset.
		/// </summary>
		public void UpdateAllUserShopSlot(bool forceUpdate = true) {
			foreach (var userShopSlot in UserShopSlotList.Where(x => x.IsUnlocked)) {

				if (!forceUpdate && userShopSlot.ShopBuyConfig != null) {
					continue;
				}
				// During a server event the pool also includes rows tagged with the current event
				// id; otherwise only rows with EventId 0 qualify. In both cases the row must match
				// the slot and the level range.
				if (HasServerEvent()) {
					_shopBuyConfigList = ShopBuyConfigList
						.Where(x => x.Slot == userShopSlot.Slot
							&& (x.EventId == 0 || x.EventId == UserData.ServerEventId)
							&& x.StartDinerLevel <= UserData.DinerLevel && !(UserData.DinerLevel > x.EndDinerLevel)
						).ToList();
				} else {
					_shopBuyConfigList = ShopBuyConfigList
						.Where(x => x.Slot == userShopSlot.Slot
							&& x.EventId == 0
							&& x.StartDinerLevel <= UserData.DinerLevel && !(UserData.DinerLevel > x.EndDinerLevel)
						).ToList();
				}

				// Uses the same weighted walk as the gacha draws; if no row qualifies, the slot
				// keeps its previous offer.
				var totalWeight = _shopBuyConfigList.Sum(x => x.Weight);
				float randomWeight = SecureRandom.value * totalWeight;
				foreach (var shopBuyConfig in _shopBuyConfigList) {
					if (randomWeight <= shopBuyConfig.Weight) {
						userShopSlot.ShopBuyConfigId = shopBuyConfig.ShopBuyConfigId;
						userShopSlot.PriceModifier = 0;
						userShopSlot.Purchased = false;
						UserShopSlotDao.Save (userShopSlot);
						userShopSlot.ShopBuyConfig = shopBuyConfig;

						_shopBuyConfigList.Remove(shopBuyConfig);
						break;
					}
					randomWeight -= shopBuyConfig.Weight;
				}
			}
		}
		#endregion

		/// <summary>
		/// Holds the same lock as RefreshShop, so a purchase and a reroll guarded by it cannot
		/// interleave. Only Coin, Gem and Cash unlock types are charged, and no affordability check
		/// is made here. The slot keeps its offer and is only marked purchased.
		/// </summary>
		public void BuyIngredient(UserShopSlot userShopSlot) {
			lock (_shopLock) {
				switch (userShopSlot.ShopBuyConfig.UnlockType) {
				case RewardType.Coin:
				case RewardType.Gem:
				case RewardType.Cash:
					SpendCurrency (userShopSlot.ShopBuyConfig.UnlockType, userShopSlot.ShopBuyConfig.UnlockRequireAmount);
					break;
				}

				EarnIngredient (userShopSlot.ShopBuyConfig.IngredientId, userShopSlot.ShopBuyConfig.Quantity);
				userShopSlot.Purchased = true;
				UserShopSlotDao.Save (userShopSlot);
			}
		}

		/// <summary>
		/// Rerolls every unlocked slot, raises the refreshed flag, restarts the timer from
		/// GetShopBuyRefreshTime and saves UserData.
		/// </summary>
		public void RefreshShop() {
			lock (_shopLock) {
				UpdateAllUserShopSlot ();
				UserData.ShowShopRefreshed = true;
				UserData.ShopBuyRefreshRemainTime = GetShopBuyRefreshTime ();
				UserDataDao.Save (UserData);
			}
		}

		#region Playerskill

		[Preload]
		public Dictionary<int, PlayerSkill> PlayerSkillDict {
			get {
				if (_PlayerSkillDict == null) {
					_PlayerSkillDict = PlayerSkillDao.GetAll ().ToDictionary (x => x.PlayerSkillId);
				}

				return _PlayerSkillDict;
			}
		}

		public PlayerSkill GetPlayerSkill(int playerSkillId) {
			if (PlayerSkillDict.ContainsKey (playerSkillId)) {
				return PlayerSkillDict [playerSkillId];
			}
			return null;
		}

		[Preload]
		public List<PlayerSkillLevel> PlayerSkillLevelList {
			get {
				if (_PlayerSkillLevelList == null) {
					_PlayerSkillLevelList = PlayerSkillLevelDao.GetAll().ToList();
				}
				return _PlayerSkillLevelList;
			}
		}

		public PlayerSkillLevel GetPlayerSkillLevel(int playerSkillId, int level) {
			return PlayerSkillLevelList.FirstOrDefault (x => x.PlayerSkillId == playerSkillId && x.Level == level);
		}

		/// <summary>
		/// The catalog step plus the bonus that UpdateUserPlayerSkill stores for the
		/// BonusShopGachaStep skill.
		/// </summary>
		public int GetShopGachaStep(UserShopGacha userShopGacha) {
			return userShopGacha.ShopGacha.Step + BonusShopGachaStep;
		}

		/// <summary>
		/// For normal gachas the cap adds up the diner-level energy, the skill amount and the
		/// customization bonus, each truncated to an int; for example 5 + 2 + 1 gives 8. Event
		/// gachas use only the event energy.
		/// </summary>
		public int GetShopGachaMaxEnergy(UserShopGacha userShopGacha) {
			UserPlayerSkill userPlayerSkill = null;
			int maxEnergy = 0;
			switch (userShopGacha.ShopGacha.EventId) {
			case 0:
				maxEnergy = UserData.CurrentDinerLevel.NormalGachaEnergy;
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.NormalGachaBonusEnergy);
				maxEnergy += (userPlayerSkill != null && userPlayerSkill.CurrentPlayerSkillLevel != null) ? (int)userPlayerSkill.CurrentPlayerSkillLevel.Amount : 0;
				maxEnergy += (int)GetCustomizationBonus (BonusType.BonusEnergy);		// 裝飾品


				break;
			default:
				maxEnergy = userShopGacha.ShopGacha.EventGachaEnergy;
				break;
			}
			return maxEnergy;
		}

		/// <summary>
		/// 重整紅利
		/// </summary>
		/// <returns>重整的時間</returns>
		public int GetShopBuyRefreshTime() {
			// The RefreshTimeBuff value comes from UpdateUserPlayerSkill. For example, a
			// configured 3600 with a 0.1 buff gives 3240.
			return (int)Math.Round(GetGeneralConfig(GeneralConfigText.ShopBuyRefreshTime) * (1 - RefreshTimeBuff));
		}

		/// <summary>
		/// Returns a multiplier of 1 minus the skill amount, so an amount of 0.2 gives 0.8. Unknown
		/// tool types, or a skill with no current level row, give 1, which leaves times unchanged.
		/// </summary>
		public float GetPlayerSkillGachaTimeMultiplier(string toolType) {
			UserPlayerSkill userPlayerSkill = null;
			switch (toolType) {
			case ToolType.Pan:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.PanReduceTime);
				break;
			case ToolType.Pot:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.PotReduceTime);
				break;
			case ToolType.Oven:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.OvenReduceTime);
				break;
			case ToolType.Fryer:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.FryerReduceTime);
				break;
			case ToolType.Fridge:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.FridgeReduceTime);
				break;
			case ToolType.Grill:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.GrillReduceTime);
				break;
			}

			if (userPlayerSkill == null || userPlayerSkill.CurrentPlayerSkillLevel == null) {
				return 1;
			}
			return 1 - userPlayerSkill.CurrentPlayerSkillLevel.Amount;
		}


		/// <summary>
		/// Returns the additive buff amount, or 0 when the tool is unknown or the skill has no
		/// current level.
		/// </summary>
		public float GetPlayerSkillToolFVBuff(string toolType) {
			UserPlayerSkill userPlayerSkill = null;
			switch (toolType) {
			case ToolType.Pan:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.PanFVBuff);
				break;
			case ToolType.Pot:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.PotFVBuff);
				break;
			case ToolType.Oven:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.OvenFVBuff);
				break;
			case ToolType.Fryer:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.FryerFVBuff);
				break;
			case ToolType.Fridge:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.FridgeFVBuff);
				break;
			case ToolType.Grill:
				userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.GrillFVBuff);
				break;
			}

			if (userPlayerSkill == null || userPlayerSkill.CurrentPlayerSkillLevel == null) {
				return 0;
			}
			return userPlayerSkill.CurrentPlayerSkillLevel.Amount;
		}

		public float GetPlayerSkillEventFVBuff() {
			UserPlayerSkill userPlayerSkill = null;
			userPlayerSkill = GetUserPlayerSkill (PlayerSkillId.EventFVBuff);

			if (userPlayerSkill == null || userPlayerSkill.CurrentPlayerSkillLevel == null) {
				return 0;
			}
			return userPlayerSkill.CurrentPlayerSkillLevel.Amount;
		}

		/// <summary>
		/// The dictionary field is assigned before the loop. Re-entry from UpdateUserPlayerSkill
		/// (through GetShopGachaMaxEnergy and GetUserPlayerSkill) therefore gets this same
		/// dictionary instead of loading it again. Each skill then has its level rows resolved and
		/// its shared bonus fields refreshed, in dictionary order.
		/// </summary>
		[Preload]
		public Dictionary<int, UserPlayerSkill> UserPlayerSkillDict {
			get {
				if (_UserPlayerSkillDict == null) {
					_UserPlayerSkillDict = UserPlayerSkillDao.GetAll ().ToDictionary (x => x.PlayerSkillId);

					foreach (var userPlayerSkill in _UserPlayerSkillDict.Values) {
						userPlayerSkill.PlayerSkill = GetPlayerSkill(userPlayerSkill.PlayerSkillId);
						UpdateUserPlayerSkill (userPlayerSkill);
					}
				}

				return _UserPlayerSkillDict;
			}
		}

		public UserPlayerSkill GetUserPlayerSkill(int playerSkillId) {
			if (UserPlayerSkillDict.ContainsKey (playerSkillId)) {
				return UserPlayerSkillDict [playerSkillId];
			}
			return null;
		}

		/// <summary>
		/// Maps a tool type to its time-reduction skill only; the FV buff skills are reached
		/// through GetPlayerSkillToolFVBuff instead.
		/// </summary>
		public UserPlayerSkill GetUserPlayerSkill(string toolType) {
			switch (toolType) {
			case ToolType.Pan:
				return GetUserPlayerSkill(PlayerSkillId.PanReduceTime);
			case ToolType.Pot:
				return GetUserPlayerSkill(PlayerSkillId.PotReduceTime);
			case ToolType.Oven:
				return GetUserPlayerSkill(PlayerSkillId.OvenReduceTime);
			case ToolType.Grill:
				return GetUserPlayerSkill(PlayerSkillId.GrillReduceTime);
			case ToolType.Fryer:
				return GetUserPlayerSkill(PlayerSkillId.FryerReduceTime);
			case ToolType.Fridge:
				return GetUserPlayerSkill(PlayerSkillId.FridgeReduceTime);
			default:
				return null;
			}
		}

		/// <summary>
		/// Returns 0 both for a skill the player lacks and for one whose level has no catalog row.
		/// </summary>
		public float GetPlayerSkillAmount(int playerSkillId) {
			if (UserPlayerSkillDict.ContainsKey (playerSkillId)) {
				if (UserPlayerSkillDict [playerSkillId].CurrentPlayerSkillLevel != null)
					return UserPlayerSkillDict [playerSkillId].CurrentPlayerSkillLevel.Amount;
			}
			return 0;
		}

		/// <summary>
		/// New skills start at level 0 and are marked new only when they unlock above diner level
		/// 1. Their level rows and shared bonuses are resolved before the record is saved and
		/// added.
		/// </summary>
		public void InitUserPlayerSkill() {
			foreach (var playerSkill in PlayerSkillDict.Values) {
				if (!UserPlayerSkillDict.ContainsKey (playerSkill.PlayerSkillId)) {
					var userPlayerSkill = new UserPlayerSkill {
						PlayerSkillId = playerSkill.PlayerSkillId,
						Level = 0,
						IsNew = (playerSkill.UnlockDinerLevel > 1),
					};
					userPlayerSkill.PlayerSkill = playerSkill;
					UpdateUserPlayerSkill (userPlayerSkill);

					UserPlayerSkillDao.Create (userPlayerSkill);
					UserPlayerSkillDict.Add (playerSkill.PlayerSkillId, userPlayerSkill);
				}
			}
		}

		/// <summary>
		/// The new marker is cleared only once the skill is unlocked by diner level, matching the
		/// condition HasNewPlayerSkill counts.
		/// </summary>
		public void ReadUserPlayerSkill(UserPlayerSkill userPlayerSkill) {
			if (userPlayerSkill.IsNew && userPlayerSkill.PlayerSkill.UnlockDinerLevel <= UserData.DinerLevel) {
				userPlayerSkill.IsNew = false;
				UserPlayerSkillDao.Save (userPlayerSkill);
			}
		}

		public bool HasNewPlayerSkill() {
			return (UserPlayerSkillDict.Values.Any (x => (x.IsNew) && !(x.PlayerSkill.UnlockDinerLevel > UserData.DinerLevel)));
		}

		/// <summary>
		/// The offset resolves the rows for Level + offset without changing Level itself, so a
		/// caller can preview a level. Next is the row one above Current, and it is null at the top
		/// level.
		/// </summary>
		public void UpdateUserPlayerSkill(UserPlayerSkill userPlayerSkill, int offset = 0) {
			userPlayerSkill.CurrentPlayerSkillLevel = GetPlayerSkillLevel(userPlayerSkill.PlayerSkillId, userPlayerSkill.Level + offset);
            userPlayerSkill.NextPlayerSkillLevel = GetPlayerSkillLevel(userPlayerSkill.PlayerSkillId, userPlayerSkill.Level + offset + 1);

			// Pushes the current amount into shared state. The step and refresh-time skills set
			// fields read elsewhere, and the energy skill recomputes every gacha cap. The cap is
			// recomputed after CurrentPlayerSkillLevel has been set just above, so it sees the new
			// level.
			switch(userPlayerSkill.PlayerSkillId) {
			case PlayerSkillId.BonusShopGachaStep:
				BonusShopGachaStep = (userPlayerSkill.CurrentPlayerSkillLevel != null) ? (int)userPlayerSkill.CurrentPlayerSkillLevel.Amount : 0;
				break;
			case PlayerSkillId.ShopBuyRefreshTimeBuff:
				RefreshTimeBuff = (userPlayerSkill.CurrentPlayerSkillLevel != null) ? userPlayerSkill.CurrentPlayerSkillLevel.Amount : 0;
				break;
			case PlayerSkillId.NormalGachaBonusEnergy:
			{
				foreach (var userShopGacha in UserShopGachaList) {
					userShopGacha.MaxEnergy = GetShopGachaMaxEnergy(userShopGacha);
				}
			}
				break;
			}
		}

		/// <summary>
		/// False at the top level, where no next row exists; otherwise it depends on affording the
		/// next level's upgrade cost.
		/// </summary>
		public bool CanUpgradePlayerSkill(UserPlayerSkill userPlayerSkill) {
			if (userPlayerSkill.NextPlayerSkillLevel == null) {
				return false;
			}
			return CanSpendCurrency (userPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyType, userPlayerSkill.NextPlayerSkillLevel.UpgradeCurrencyAmount);
		}

		#endregion
	}
}
