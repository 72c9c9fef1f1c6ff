using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using QUARENEX.Models;
using QUARENEX.Business;
using Melsatra;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        [Preload]
        public List<ToolConfig> ToolConfigList
        {
            get
            {
                if (_ToolConfigList == null)
                {
                    _ToolConfigList = ToolConfigDao.GetAll().ToList();
               }

                return _ToolConfigList;
            }
        }

        public int GetDishCount(Tool tool, int ingredientRarity)
        {
            int retVal = ToolConfigList.FirstOrDefault(x => x.ToolType == tool.ToolType && x.IngredientRarity == ingredientRarity).DishCount;
            if (tool.ToolSkillType == "BonusDishCount")
            {
                retVal += (int)tool.ToolSkillAmount;
            }
            return retVal;
        }

        [Preload]
        public Dictionary<int, Tool> ToolDict
        {
            get
            {
                if (_ToolDict == null)
                {
                    _ToolDict = ToolDao.GetAll().ToDictionary(x => x.ToolId);
                }
                return _ToolDict;
            }
        }

        public Tool GetTool(int toolId)
        {
            return ToolDict.ContainsKey(toolId) ? ToolDict[toolId] : null;
        }
        public Tool GetTool(string toolType, int rarity = 0)
        {
            return rarity == 0 ? ToolDict.Values.FirstOrDefault(x => x.ToolType == toolType) : ToolDict.Values.FirstOrDefault(x => x.ToolType == toolType && x.Rarity == rarity);
        }

        [Preload]
        public Dictionary<int, UserTool> UserToolDict
        {
            get
            {
                if (_UserToolDict == null)
                {
                    _UserToolDict = UserToolDao.GetAll().ToDictionary(x => x.ToolId);
                    foreach (UserTool userTool in _UserToolDict.Values)
                    {
                        userTool.Tool = GetTool(userTool.ToolId);
                    }
                }
                return _UserToolDict;
            }
        }

        public UserTool GetUserTool(int toolId)
        {
            return UserToolDict.ContainsKey(toolId) ? UserToolDict[toolId] : null;
        }

        public void InitUserTool()
        {
            foreach (Tool tool in ToolDict.Values)
            {
                UserTool userTool = GetUserTool(tool.ToolId);
                if (userTool == null)
                {
                    userTool = new UserTool
                    {
                        ToolId = tool.ToolId,
                        Level = 1,
                        IsUnlocked = tool.UnlockDinerLevel == 1 && string.IsNullOrEmpty(tool.UnlockType),
                        IsNew = (tool.UnlockDinerLevel != 1 || !string.IsNullOrEmpty(tool.UnlockType)) && tool.UnlockRequireAmount > 0
                    };
                    UserToolDao.Create(userTool);
                    userTool.Tool = tool;
                    UserToolDict.Add(userTool.ToolId, userTool);
                }
            }
        }

        public void UnlockUserTool(UserTool userTool, bool freeUnlock = false)
        {
            if (!freeUnlock)
            {
                switch (userTool.Tool.UnlockType)
                {
                    case "Coin":
                    case "Gem":
                    case "Cash":
                        SpendCurrency(userTool.Tool.UnlockType, userTool.Tool.UnlockRequireAmount);
                        break;
                }
            }
            userTool.IsUnlocked = true;
            UserToolDao.Save(userTool);

            UserToolSpot userToolSpot = GetUserToolSpot(userTool.Tool.ToolType);
            if (userToolSpot.Tool == null)
            {
                userTool.IsNew = false;
                UserToolDao.Save(userTool);
                userToolSpot.ToolId = userTool.ToolId;
                userToolSpot.Tool = userTool.Tool;
                UserToolSpotDao.Save(userToolSpot);
            }
        }

        public bool HasNewTool(string toolType = null)
        {
            if (toolType == null)
            {
                return UserToolDict.Values.Any(x => x.IsNew && x.Tool.UnlockDinerLevel <= UserData.DinerLevel);
            }
            else
            {
                return UserToolDict.Values.Where(x => x.Tool.ToolType == toolType).Any(x => x.IsNew && x.Tool.UnlockDinerLevel <= UserData.DinerLevel);
            }
        }

        public bool HasUnlockedTool(string toolType)
        {
            return UserToolDict.Values.Any(x => x.Tool.ToolType == toolType && x.IsUnlocked);
        }

        public string GetRandomUnlockedToolType()
        {
            return UserToolDict.Values.Where(x => x.IsUnlocked).Select(x => x.Tool.ToolType).Distinct().OrderBy(x => SecureRandom.value).First();
        }

        public bool HasNewUnlockedTool(string toolType)
        {
            return UserToolDict.Values.Any(x => x.Tool.ToolType == toolType && x.IsUnlocked && x.IsNew);
        }

        public void ReadUserTool(UserTool userTool)
        {
            if (userTool.IsNew && userTool.Tool.UnlockDinerLevel <= UserData.DinerLevel)
            {
                userTool.IsNew = false;
                UserToolDao.Save(userTool);
            }
        }

        public bool HasAvailableTool(string toolType)
        {
            foreach (UserTool userTool in UserToolDict.Values.Where(x => x.Tool.ToolType == toolType && x.IsUnlocked))
            {
                if (!UserCookSpotList.Any(x => x.ToolId == userTool.ToolId))
                    return true;
            }
            return false;
        }

        [Preload]
        public List<UserToolSpot> UserToolSpotList
        {
            get
            {
                if (_UserToolSpotList == null)
                {
                    _UserToolSpotList = UserToolSpotDao.GetAll().ToList();
                    foreach (UserToolSpot userToolSpot in _UserToolSpotList)
                    {
                        userToolSpot.Tool = GetTool(userToolSpot.ToolId);
                    }
                }
                return _UserToolSpotList;
            }
        }

        public UserToolSpot GetUserToolSpot(string toolType)
        {
            return UserToolSpotList.FirstOrDefault(x => x.ToolType == toolType);
        }

        public void InitUserToolSpot()
        {
            foreach (var toolType in ToolDict.Values.Select(x => x.ToolType).Distinct())
            {
                Tool tool = ToolDict.Values.First(x => x.ToolType == toolType);
                UserToolSpot userToolSpot = GetUserToolSpot(toolType);
                if (userToolSpot == null)
                {
                    userToolSpot = new UserToolSpot
                    {
                        ToolType = toolType,
                        ToolId = tool.UnlockDinerLevel == 1 && string.IsNullOrEmpty(tool.UnlockType) ? tool.ToolId : 0
                    };
                    UserToolSpotDao.Create(userToolSpot);
                    UserToolSpotList.Add(userToolSpot);
                    userToolSpot.Tool = tool.UnlockDinerLevel == 1 && string.IsNullOrEmpty(tool.UnlockType) ? tool : null;
                }
            }
        }

        bool CanShowToolSpot(string toolType)
        {
            return GetTool(toolType).UnlockDinerLevel <= UserData.DinerLevel || HasUnlockedTool(toolType);
        }

        public List<UserToolSpot> GetUserToolSpotList(Ingredient ingredient1, Ingredient ingredient2)
        {
            bool hasEventIng = ingredient1.EventId > 0 || ingredient2.EventId > 0;
            int ingredientGroup = GetIngredientGroup(ingredient1, ingredient2);
            List<UserToolSpot> retVal = new List<UserToolSpot>();
            foreach (UserToolSpot userToolSpot in UserToolSpotList.OrderBy(x => GetTool(x.ToolType).UnlockDinerLevel))
            {
                if (!CanShowToolSpot(userToolSpot.ToolType))
                    continue;

                if (hasEventIng)
                {
                    if (RecipeDict.Values.Any(x => x.ToolType == userToolSpot.ToolType && x.IngredientGroup == ingredientGroup && x.UnlockDinerLevel <= UserData.DinerLevel && (x.EventId == 0 || x.EventId == ingredient1.EventId || x.EventId == ingredient2.EventId))) // hasEventRecipe
                    {
                        retVal.Add(userToolSpot);
                    }
                }
                else
                {
                    if (RecipeDict.Values.Any(x => x.ToolType == userToolSpot.ToolType && x.IngredientGroup == ingredientGroup && x.UnlockDinerLevel <= UserData.DinerLevel && x.EventId == 0)) // hasNormalRecipe
                    {
                        retVal.Add(userToolSpot);
                    }
                }
            }

            return retVal;
        }
        public void AssignUserTool(UserTool userTool)
        {
            UserToolSpot userToolSpot = GetUserToolSpot(userTool.Tool.ToolType);
            if (userToolSpot != null)
            {
                userTool.IsNew = false;
                userToolSpot.ToolId = userTool.ToolId;
                userToolSpot.Tool = userTool.Tool;
                UserToolDao.Save(userTool);
                UserToolSpotDao.Save(userToolSpot);
            }
        }

        public void UpdateUserToolSpot(UserToolSpot userToolSpot)
        {
            UserTool userTool = UserToolDict.Values.OrderByDescending(x => x.Tool.Order).FirstOrDefault(x => x.Tool.ToolType == userToolSpot.ToolType && x.IsUnlocked && !UserCookSpotList.Any(y => y.ToolId == x.ToolId));
            if (userTool == null)
            {
                userTool = UserToolDict.Values.FirstOrDefault(x => x.Tool.ToolType == userToolSpot.ToolType);
            }
            userToolSpot.ToolId = userTool.ToolId;
            userToolSpot.Tool = userTool.Tool;
            UserToolSpotDao.Save(userToolSpot);
        }

        public int GetUserToolGachaTime(UserTool userTool)
        {
            int gachaTime = (int) System.Math.Round(userTool.Tool.GachaTime * GetPlayerSkillGachaTimeMultiplier(userTool.Tool.ToolType));
            UserBuff userBuff = GetUserBuff(BuffType.SpeedUpCook);
            if (userBuff != null && userBuff.RemainTime > 0)
            {
                gachaTime /= 2;
            }
            if (gachaTime <= 0)
            {
                Debug.LogWarning("cook time <= 0");
            }
            return gachaTime;
        }

        [Preload]
        public List<CookSpot> CookSpotList
        {
            get
            {
                if (_CookSpotList == null)
                {
                    _CookSpotList = CookSpotDao.GetAll().ToList();
                }
                return _CookSpotList;
            }
        }

        public CookSpot GetCookSpot(int spot)
        {
            return CookSpotList.FirstOrDefault(x => x.Spot == spot);
        }

        [Preload]
        public List<UserCookSpot> UserCookSpotList
        {
            get
            {
                if (_UserCookSpotList == null)
                {
                    _UserCookSpotList = UserCookSpotDao.GetAll().ToList();
                    foreach (UserCookSpot userCookSpot in _UserCookSpotList)
                    {
                        userCookSpot.CookSpot = GetCookSpot(userCookSpot.Spot);
                        userCookSpot.Tool = userCookSpot.ToolId > 0 ? GetTool(userCookSpot.ToolId) : null;
                    }
                }
                return _UserCookSpotList;
            }
        }

        public UserCookSpot GetUserCookSpot(int spot)
        {
            return UserCookSpotList.FirstOrDefault(x => x.Spot == spot);
        }

        public void InitUserCookSpot()
        {
            foreach (CookSpot cookSpot in CookSpotList)
            {
                UserCookSpot userCookSpot = GetUserCookSpot(cookSpot.Spot);
                if (userCookSpot == null)
                {
                    userCookSpot = new UserCookSpot
                    {
                        Spot = cookSpot.Spot,
                        ToolId = 0,
                        Ingredient1Id = 0,
                        Ingredient2Id = 0,
                        ActionType = "Idle",
                        RemainTime = 0
                    };
                    UserCookSpotDao.Create(userCookSpot);
                    UserCookSpotList.Add(userCookSpot);

                    userCookSpot.CookSpot = GetCookSpot(userCookSpot.Spot);
                    userCookSpot.Tool = userCookSpot.ToolId > 0 ? GetTool(userCookSpot.ToolId) : null;
               }
                else
                {
                    if (userCookSpot.ToolId > 0 && userCookSpot.ActionType == "Cook" && userCookSpot.RemainTime <= 0)
                    {
                        userCookSpot.ActionType = "Complete";
                        userCookSpot.RemainTime = 0;
                        UserCookSpotDao.Save(userCookSpot);
                    }
                    if (userCookSpot.ActionType == "Cook" || userCookSpot.ActionType == "Complete")
                    {
                        Ingredient ingredient1 = GetIngredient(userCookSpot.Ingredient1Id);
                        Ingredient ingredient2 = GetIngredient(userCookSpot.Ingredient2Id);
                        if (ingredient1.EventId > 0 || ingredient2.EventId > 0) // hasEventIng
                            continue;

                        int ingredientGroup = GetIngredientGroup(ingredient1, ingredient2);
                        if (ingredientGroup > 0 && !RecipeDict.Values.Any(x => x.ToolType == userCookSpot.Tool.ToolType && x.IngredientGroup == ingredientGroup && x.UnlockDinerLevel <= UserData.DinerLevel && x.EventId == 0))
                        {
                            userCookSpot.Tool = null;
                            userCookSpot.ToolId = 0;
                            userCookSpot.Ingredient1Id = 0;
                            userCookSpot.Ingredient2Id = 0;
                            userCookSpot.WithMagicPowder = false;
                            userCookSpot.RemainTime = 0;
                            userCookSpot.ActionType = "Idle";
                            UserCookSpotDao.Save(userCookSpot);
                        }
                    }
                }
            }

            int recipePoolMaxGachaCount = (int)Mathf.Floor(GetGeneralConfig("RecipePoolMaxGachaCount"));
            Debug.Log($"recipe pool max gacha count: {recipePoolMaxGachaCount}");

        }

        public void StartUserCookSpot(UserCookSpot userCookSpot, UserToolSpot userToolSpot, Ingredient ingredient1, Ingredient ingredient2, bool withMagicPowder, bool spendMagicPowder)
        {
            lock (_cookLock)
            {
                userCookSpot.WithMagicPowder = withMagicPowder;
                if (withMagicPowder&& spendMagicPowder)
                {
                    SpendMagicPowder(1);
                }
                userCookSpot.Ingredient1Id = ingredient1.IngredientId;
                userCookSpot.Ingredient2Id = ingredient2.IngredientId;
                SpendIngredient(ingredient1.IngredientId, 1);
                SpendIngredient(ingredient2.IngredientId, 1);

                Debug.Log($"Start cook spot: ingredient id {ingredient1.IngredientId} and {ingredient2.IngredientId}, tool id {userToolSpot.ToolId}");

                UserTool userTool = GetUserTool(userToolSpot.ToolId);
                int gachaTimeMultiplier = GetUserToolGachaTime(userTool);
                userCookSpot.LastUpdateTime = _currentGameTime;
                userCookSpot.RushGem = GetRushGem(gachaTimeMultiplier);
                userCookSpot.RemainTime = gachaTimeMultiplier;
                userCookSpot.ToolId = userToolSpot.Tool.ToolId;
                userCookSpot.Tool = userToolSpot.Tool;

                Debug.Log($"ingredient 1 fv: {ingredient1.GachaFVGain}, ingredient 2 fv: {ingredient2.GachaFVGain}");

                userCookSpot.ActionType = "Cook";

                UserCookSpotDao.Save(userCookSpot);
#if UNITY_ANDROID || UNITY_IOS
                TrackStats("cook", userCookSpot.ToolId.ToString(), string.Empty, string.Empty);
#endif
            }
        }

        public void RushUserCookSpot(UserCookSpot userCookSpot)
        {
            lock (_cookLock)
            {
                userCookSpot.RemainTime = 0;
                userCookSpot.ActionType = "Complete";
                UserCookSpotDao.Save(userCookSpot);
            }
        }

        protected int RecipePoolMaxGachaCount
        {
            get
            {
                if (_RecipePoolMaxGachaCount == 0)
                {
                    _RecipePoolMaxGachaCount = (int)System.Math.Round((double)GetGeneralConfig("RecipePoolMaxGachaCount"));
                    Debug.Log("current recipe pool max count: " + _RecipePoolMaxGachaCount);
                }

                return _RecipePoolMaxGachaCount;
            }
        }
    }
}
