/*
 * Shows a reward popup in one of two layouts: a grid of up to three slots (icon, type text and
 * amount) or a single "Other" panel with an icon and a text for a buff, customization or tool.
 * Each Init overload chooses the layout and fills it through the UpdateReward overloads, which can
 * also switch between the two layouts based on the reward type. The four slot lists are parallel
 * and indexed by slot number, so each needs at least three entries.
 */
using System.Collections.Generic;
using Spine;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QUARENEX.Views
{
    public class EarnPanelView : BasePanelView
    {
        // Other
        public GameObject OtherObject;
        public Image BuffIcon;
        public Image OtherIcon;
        public Text OtherText;

        // list
        public GameObject RewardGrid;
        /// <summary>
        /// Slot i uses entry i of this list and of the three lists below it.
        /// </summary>
        public List<GameObject> RewardObjectList;
        public List<Image> RewardIconList;
        public List<Text> RewardTypeTextList;
        public List<Text> RewardAmountTextList;

        /// <summary>
        /// Direct currency payout: fills slot 0 with the currency and hides slots 1 and 2.
        /// </summary>
        public void Init(string currencyType, int amount)
        {
            SoundManager.Play("SFX_reward");

            RewardGrid.SetActive(true);
            OtherObject.SetActive(false);

            UpdateReward(0, currencyType, amount);
            RewardObjectList[1].SetActive(false);
            RewardObjectList[2].SetActive(false);

            RefreshLanguage();
        }

        public void Init(Ingredient ingredient, int amount)
        {
            SoundManager.Play("SFX_reward");

            RewardGrid.SetActive(true);
            OtherObject.SetActive(false);

            UpdateReward(0, ingredient, amount);
            RewardObjectList[1].SetActive(false);
            RewardObjectList[2].SetActive(false);

            RefreshLanguage();
        }

        /// <summary>
        /// Sets neither layout itself, because UpdateReward(Reward) turns the grid or the Other
        /// panel on based on the reward type.
        /// </summary>
        public void Init(Reward reward)
        {
            SoundManager.Play("SFX_reward");

            UpdateReward(0, reward);
            RewardObjectList[1].SetActive(false);
            RewardObjectList[2].SetActive(false);

            RefreshLanguage();
        }

        /// <summary>
        /// Shows only the Other panel with the customization icon and name; the buff icon is hidden
        /// so the two icons never show together.
        /// </summary>
        public void Init(Customization customization)
        {
            SoundManager.Play("SFX_reward");

            OtherObject.SetActive(true);
            RewardGrid.SetActive(false);

            BuffIcon.gameObject.SetActive(false);
            OtherIcon.gameObject.SetActive(true);
            OtherIcon.sprite = ViewManager.GetCustomizationSprite(customization.CustomizationId);
            OtherText.text = UserService.GetOtherText("CustomizationName", customization.CustomizationId);
            RefreshLanguage();
        }

        /// <summary>
        /// The buff description is built from the buff id and the duration passed in, not from any
        /// value stored on the buff.
        /// </summary>
        public void Init(Buff buff, int duration)
        {
            SoundManager.Play("SFX_reward");

            OtherObject.SetActive(true);
            RewardGrid.SetActive(false);

            BuffIcon.gameObject.SetActive(true);
            OtherIcon.gameObject.SetActive(false);
            BuffIcon.sprite = ViewManager.UIAtlas.GetSprite(buff.Icon);
            OtherText.text = ViewManager.GetBuffDescription(buff.BuffId, duration);
            RefreshLanguage();
        }

        /// <summary>
        /// store product reward
        /// </summary>
        /// <param name="storeProduct"></param>
        public void Init(StoreProduct storeProduct)
        {
            SoundManager.Play("SFX_reward");

            var rewardList = UserService.GetRewardList(storeProduct.RewardGroup);

            // A single buff or customization goes to the Other panel through UpdateReward. Any
            // other list fills up to three grid slots, and extra rewards beyond three are not
            // shown. In a list of several, a buff, customization or tool takes its slot by type and
            // amount, as the store's rows list it, since its own case would hide the grid.
            if (rewardList.Count == 1 && rewardList[0].RewardType == "Buff")
            {
                UpdateReward(0, rewardList[0]);
            }
            else if (rewardList.Count == 1 && rewardList[0].RewardType == "Customization")
            {
                UpdateReward(0, rewardList[0]);
            }
                // reward type
            else
            {
                OtherObject.SetActive(false);
                RewardGrid.SetActive(true);
                for (var i = 0; i < 3; i++)
                {
                    if (i >= rewardList.Count)
                    {
                        RewardObjectList[i].SetActive(false);
                        continue;
                    }
                    // With a single reward, a tool still goes through UpdateReward(Reward) and
                    // ends up on the Other panel.
                    if (rewardList.Count > 1 && (rewardList[i].RewardType == "Buff" || rewardList[i].RewardType == "Customization" || rewardList[i].RewardType == "Tool"))
                    {
                        UpdateReward(i, rewardList[i].RewardType, rewardList[i].RewardAmount);
                        continue;
                    }
                    UpdateReward(i, rewardList[i]);
                }
            }

            RefreshLanguage();
        }

        /// <summary>
        /// An empty currencyType hides the slot. Otherwise the slot shows the type text, the icon
        /// and a shortened amount.
        /// </summary>
        private void UpdateReward(int index, string currencyType, int amount)
        {
            if (currencyType != string.Empty)
            {
                RewardObjectList[index].SetActive(true);
                Debug.Log("earn panel: " + amount + " " + currencyType + "sText");
                // An amount above 1 picks the plural key: "Coin" with 3 reads "CoinsText", and
                // with 1 it reads "CoinText".
                if (amount > 1)
                {
                    RewardTypeTextList[index].text = UserService.GetUIText(currencyType + "sText");
                }
                else
                {
                   RewardTypeTextList[index].text = UserService.GetUIText(currencyType + "Text");
                }
                // The sprite name is "icon_" plus the lower-cased type, so "MagicPowder" looks up
                // "icon_magicpowder".
                RewardIconList[index].sprite = ViewManager.UIAtlas.GetSprite("icon_" + currencyType.ToLower());
                RewardAmountTextList[index].text = Converters.ShortenNumberText(amount); ;
            }
            else
            {
                RewardObjectList[index].SetActive(false);
            }
        }

        /// <summary>
        /// A null ingredient or an amount of zero or less hides the slot. The type text has no
        /// plural form, unlike the currency overload.
        /// </summary>
        private void UpdateReward(int index, Ingredient ingredient, int amount)
        {
            if (ingredient != null && amount > 0)
            {
                RewardObjectList[index].SetActive(true);
                RewardTypeTextList[index].text = UserService.GetUIText(ingredient.IngredientType + "Text");
                RewardIconList[index].sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);
                RewardAmountTextList[index].text = Converters.ShortenNumberText(amount); ;
            }
            else
            {
                RewardObjectList[index].SetActive(false);
            }
        }

        /// <summary>
        /// Turns the slot on before the switch. For currency and ingredients it shows the grid and
        /// hands off to the matching overload; for buffs, customizations and tools it hides the
        /// grid and fills the Other panel.
        /// </summary>
        private void UpdateReward(int index, Reward reward)
        {
            if (reward != null)
            {
                RewardObjectList[index].SetActive(true);

                switch (reward.RewardType)
                {
                    // currency reward
                    case "Coin":
                    case "Gem":
                    case "Cash":
                    case "MagicPowder":
                        OtherObject.SetActive(false);
                        RewardGrid.SetActive(true);
                        UpdateReward(index, reward.RewardType, reward.RewardAmount);
                        break;
                    // ingredient reward
                    case "Ingredient":
                        OtherObject.SetActive(false);
                        RewardGrid.SetActive(true);
                        var ingredient = UserService.GetIngredient(reward.RewardReferenceId);
                        UpdateReward(index, ingredient, reward.RewardAmount);
                        break;
                    // buff
                    case "Buff":
                        OtherObject.SetActive(true);
                        RewardGrid.SetActive(false);

                        BuffIcon.gameObject.SetActive(true);
                        OtherIcon.gameObject.SetActive(false);

                        // The sprite comes from the looked-up buff, while the description uses the
                        // reward's own reference id and RewardDuration.
                        var buff = UserService.GetBuff(reward.RewardReferenceId);
                        BuffIcon.sprite = ViewManager.UIAtlas.GetSprite(buff.Icon);
                        OtherText.text = ViewManager.GetBuffDescription(reward.RewardReferenceId, reward.RewardDuration);
                        break;
                    // customization
                    case "Customization":
                        OtherObject.SetActive(true);
                        RewardGrid.SetActive(false);

                        BuffIcon.gameObject.SetActive(false);
                        OtherIcon.gameObject.SetActive(true);

                        var customization = UserService.GetCustomization(reward.RewardReferenceId);
                        OtherIcon.sprite = ViewManager.GetCustomizationSprite(customization.CustomizationId);
                        OtherText.text = UserService.GetOtherText("CustomizationName", customization.CustomizationId);
                        break;
                    // tool
                    case "Tool":
                        OtherObject.SetActive(true);
                        RewardGrid.SetActive(false);

                        BuffIcon.gameObject.SetActive(false);
                        OtherIcon.gameObject.SetActive(true);

                        var tool = UserService.GetTool(reward.RewardReferenceId);
                        OtherIcon.sprite = ViewManager.UIAtlas.GetSprite(tool.Icon);
                        OtherText.text = UserService.GetOtherText("ToolName", tool.ToolId);
                        break;
                    // An unknown type leaves the slot on but changes neither the layout nor any
                    // text.
                    default:
                        break;
                }
            }
            else
            {
                RewardObjectList[index].SetActive(false);
            }
        }

        /// <summary>
        /// Closes the panel without granting anything; any reward is expected to have been applied
        /// before the panel was shown.
        /// </summary>
        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
