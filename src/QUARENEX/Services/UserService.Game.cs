/*
 * Counts down the player's timed state in two ways. Two private per-second tickers advance event
 * seat cooldowns and the active starter pack against _currentGameTime. ResumeUpdateGameTime
 * instead subtracts the real seconds spent away, in one step, from every timer on UserData and on
 * each record list. In both paths a timer reaching zero hands off to its follow-up
 * (CheckUpdateEventSeat, TimeoutUserStarterPack, RefreshShop, hint reveal), and changed records
 * are written through their Dao.
 */
using System;
using System.Linq;
using QUARENEX.Business;
using QUARENEX.Models;
using UnityEngine;

namespace QUARENEX.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Acts only on seats in Cooldown with time left, and only once more than a full second of
        /// _currentGameTime has passed since LastUpdateTime.
        /// </summary>
        private void UpdateUserEventSeatRemainTime()
        {
            foreach (var x in UserEventSeatList)
            {
                if (x.RemainTime > 0 &&
                    x.ActionType == "Cooldown" &&
                    _currentGameTime - x.LastUpdateTime > 1f)
                {
                    // Advances the anchor by exactly one second to keep a steady beat, but snaps
                    // it to now when it lags by more than two seconds. A stall therefore costs one
                    // tick instead of a burst: last 10.0 and now 11.5 gives 11.0, while last 10.0
                    // and now 13.0 gives 13.0.
                    x.LastUpdateTime = _currentGameTime - x.LastUpdateTime > 2f
                        ? _currentGameTime
                        : x.LastUpdateTime + 1f;

                    x.RemainTime -= 1;
                    // At zero the seat is handed to CheckUpdateEventSeat. Otherwise it is saved
                    // only on multiples of five, so the stored value can trail memory by up to
                    // four seconds.
                    if (x.RemainTime == 0)
                    {
                        CheckUpdateEventSeat(x);
                    }
                    else if (x.RemainTime % 5 == 0)
                    {
                        UserEventSeatDao.Save(x);
                    }
                }
            }
        }

        private void UpdateUserStarterPackRemainTime()
        {
            // Applies the same one-second tick as the event seats to the single starter pack while
            // it is Active.
            if (UserStarterPack.ActionType == "Active" &&
                UserStarterPack.ActionRemainTime > 0 &&
                _currentGameTime - UserStarterPack.LastUpdateTime > 1f)
            {
                UserStarterPack.LastUpdateTime = _currentGameTime - UserStarterPack.LastUpdateTime > 2f
                    ? _currentGameTime
                    : UserStarterPack.LastUpdateTime + 1f;

                UserStarterPack.ActionRemainTime -= 1;
                if (UserStarterPack.ActionRemainTime == 0)
                {
                    // Expiry during play passes false here, whereas ResumeUpdateGameTime passes
                    // !fromPause.
                    TimeoutUserStarterPack(false);
                }
                else if (UserStarterPack.ActionRemainTime % 5 == 0)
                {
                    UserStarterPackDao.Save(UserStarterPack);
                }
            }
        }

        /// <summary>
        /// for update time from last pause time
        /// </summary>
        public void ResumeUpdateGameTime(DateTime signOut, DateTime now, bool fromPause)
        {
            _currentSessionDuration = 0;
            // Real seconds away, as a float. A clock set backwards would give a negative span, so
            // it is clamped to zero and nothing counts down.
            var second = (float)(now - signOut).TotalSeconds;
            if (second < 0)
            {
                second = 0;
            }

            int remainTime = 0;

            // update npc appear time
            if (UserData.DinerLevel >= _NpcAppearDinerLevel)
            {
                // The float difference is truncated toward zero, so a timer with 10 left after 9.7
                // seconds away becomes 0 and is treated as expired.
                remainTime = (int)(UserData.NpcAppearRemainTime - second);
                if (remainTime > 0)
                {
                    UserData.NpcAppearRemainTime = remainTime;
                }
                else
                {
                    // An NPC is drawn only when none is assigned. If GetRandomNpc returns null,
                    // the timer restarts at 10 instead of 0.
                    if (UserData.CurrentNpcId == 0)
                    {
                        UserData.CurrentNpc = GetRandomNpc();
                        UserData.CurrentNpcId = UserData.CurrentNpc?.NpcId ?? 0;
                    }

                    if (UserData.CurrentNpc == null)
                        UserData.NpcAppearRemainTime = 10;
                    else
                        UserData.NpcAppearRemainTime = 0;
                }
            }

            // update shop refresh time
            remainTime = (int)(UserData.ShopBuyRefreshRemainTime - second);
            if (remainTime > 0)
            {
                UserData.ShopBuyRefreshRemainTime = remainTime;
            }
            else
            {
                RefreshShop();
                var shopRefreshTime = GetShopBuyRefreshTime();
                // Refreshes once however long the player was away, then carries the overrun into
                // the next period. With a 3600-second period and remainTime -600, the new
                // remaining time is 3600 - 600 = 3000; an overrun of exactly 0 gives a full 3600.
                UserData.ShopBuyRefreshRemainTime = shopRefreshTime - (-remainTime % shopRefreshTime);//resume remain time
            }

            // update video event recover time
            if (UserData.VideoEventRecoverTime > 0)
            {
                remainTime = (int)(UserData.VideoEventRecoverTime - second);
                if (remainTime > 0)
                {
                    UserData.VideoEventRecoverTime = remainTime;
                }
                else
                {
                    UserData.VideoEventRecoverTime = 0;
                }
            }

            // update video retry recover time
            if (UserData.VideoRetryRecoverTime > 0)
            {
                remainTime = (int)(UserData.VideoRetryRecoverTime - second);
                if (remainTime > 0)
                {
                    UserData.VideoRetryRecoverTime = remainTime;
                }
                else
                {
                    UserData.VideoRetryRecoverTime = 0;
                }
            }

            // update event pack remain time
            if (UserData.EventPackRemainTime > 0)
            {
                remainTime = (int)(UserData.EventPackRemainTime - second);
                if (remainTime > 0)
                {
                    UserData.EventPackRemainTime = remainTime;
                }
                else
                {
                    UserData.EventPackRemainTime = 0;
                }
            }

            // update passive gem remain time
            if (UserData.PassiveGemRemainTime > 0)
            {
                remainTime = (int)(UserData.PassiveGemRemainTime - second);
                if (remainTime > 0)
                {
                    UserData.PassiveGemRemainTime = remainTime;
                }
                else
                {
                    UserData.PassiveGemRemainTime = 0;
                }
            }

            // Saves every UserData timer above in one write, before the per-record lists, which
            // are saved individually.
            UserDataDao.Save(UserData);

            //update user cook spot remain time
            foreach (var x in UserCookSpotList.Where(x => x.ActionType == "Cook"))
            {
                // Only spots still cooking count down; a finished one switches to Complete with
                // zero time left.
                remainTime = (int) (x.RemainTime - second);
                if (remainTime > 0)
                {
                    x.RemainTime = remainTime;
                }
                else
                {
                    x.RemainTime = 0;
                    x.ActionType = "Complete";
                }
                UserCookSpotDao.Save(x);
            }

            foreach (var x in UserShopGachaList.Where(x => x.Energy < x.MaxEnergy))
            {
                remainTime = (int)(x.EnergyRefreshRemainTime - second);
                if (remainTime > 0)
                {
                    x.EnergyRefreshRemainTime = remainTime;
                }
                else
                {
                    var refreshTime = GetShopGachaEnergyRefreshTime(x.ShopGachaId);
                    // remainTime is zero or negative here, so its absolute value is the overrun.
                    // The gain is one energy for the refresh that hit zero plus one for each full
                    // period beyond it. With refreshTime 300 and remainTime -700: 700 / 300 + 1 =
                    // 3 energy, and the timer resumes at 300 - 700 % 300 = 200.
                    var energy = Math.Abs(remainTime) / refreshTime + 1;
                    if (x.Energy + energy >= x.MaxEnergy)
                    {
                        x.Energy = x.MaxEnergy;
                        x.EnergyRefreshRemainTime = refreshTime;
                    }
                    else
                    {
                        x.Energy += energy;
                        x.EnergyRefreshRemainTime = refreshTime - (-remainTime % refreshTime);//resume remain time
                    }
                }
                UserShopGachaDao.Save(x);
            }

            // Buffs already at zero are skipped and not saved again.
            foreach (var x in UserBuffList.Where(x => x.RemainTime > 0))
            {
                remainTime = (int)(x.RemainTime - second);
                if (remainTime > 0)
                {
                    x.RemainTime = remainTime;
                }
                else
                {
                    x.RemainTime = 0;
                }
                UserBuffDao.Save(x);
            }

            remainTime = (int)(PetCustomizationSpot.RemainPetWaitTime - second);
            if (remainTime > 0)
            {
                PetCustomizationSpot.RemainPetWaitTime = remainTime;
            }
            else
            {
                PetCustomizationSpot.RemainPetWaitTime = 0;
            }
            UserCustomizationSpotDao.Save(PetCustomizationSpot);

            foreach (var x in UserChefChallengeRecipeList)
            {
                // Each challenge recipe is saved whether or not its hint timer ran out. At zero,
                // the matching user recipe's hint is shown if that recipe exists and its hint is
                // not already showing.
                remainTime = (int)(x.ShowHintRemainTime - second);
                if (remainTime > 0)
                {
                    x.ShowHintRemainTime = remainTime;
                    UserChefChallengeRecipeDao.Save(x);
                }
                else
                {
                    x.ShowHintRemainTime = 0;
                    UserChefChallengeRecipeDao.Save(x);
                    var userRecipe = GetUserRecipe(x.RecipeId);
                    if (userRecipe != null && !userRecipe.ShowHint)
                    {
                        ShowHintUserRecipe(GetUserRecipe(x.RecipeId));
                    }
                }
            }

            // Applies the same hint rule as the chef challenge list, to event challenges.
            foreach (var x in UserEventChallengeRecipeList)
            {
                remainTime = (int)(x.ShowHintRemainTime - second);
                if (remainTime > 0)
                {
                    x.ShowHintRemainTime = remainTime;
                    UserEventChallengeRecipeDao.Save(x);
                }
                else
                {
                    x.ShowHintRemainTime = 0;
                    UserEventChallengeRecipeDao.Save(x);
                    var userRecipe = GetUserRecipe(x.RecipeId);
                    if (userRecipe != null && !userRecipe.ShowHint)
                    {
                        ShowHintUserRecipe(GetUserRecipe(x.RecipeId));
                    }
                }
            }

            // Unlike the per-second ticker, this pass counts down every seat regardless of
            // ActionType. An expired seat goes to CheckUpdateEventSeat instead of being saved
            // here.
            foreach (var x in UserEventSeatList)
            {
                remainTime = (int)(x.RemainTime - second);
                if (remainTime > 0)
                {
                    x.RemainTime = remainTime;
                    UserEventSeatDao.Save(x);
                }
                else
                {
                    x.RemainTime = 0;
                    CheckUpdateEventSeat(x);
                }
            }

            // The starter pack is saved whether it still has time or has just timed out. The
            // timeout receives the opposite of fromPause.
            if (UserStarterPack.ActionRemainTime > 0 &&
                UserStarterPack.ActionType == "Active")
            {
                remainTime = (int)(UserStarterPack.ActionRemainTime - second);
                if (remainTime > 0)
                {
                    UserStarterPack.ActionRemainTime = remainTime;
                }
                else
                {
                    TimeoutUserStarterPack(!fromPause);
                }
                UserStarterPackDao.Save(UserStarterPack);
            }
        }
    }
}
