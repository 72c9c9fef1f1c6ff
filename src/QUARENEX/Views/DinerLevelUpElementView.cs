/*
 * Displays one row of a diner level-up list: either a reward with its amount, or something the new
 * level unlocks. Each Init overload switches to the reward or the unlock container, fills the icon
 * and text for one kind of item, then refreshes language. PlayFadeInAnimation reveals the row
 * afterwards, so a row can be filled while hidden and popped in later.
 */
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Models;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views

{
    public class DinerLevelUpElementView : BaseElementView

    {
        public CanvasGroup ButtonBackground;
        public GameObject RewardContainer;
        public Image CurrencyIcon;
        public Image IngredientIcon;
        public Text RewardTypeText;
        public Text RewardAmountText;
        public GameObject UnlockContainer;
        public Image UnlockIcon;
        public Text UnlockText;

        public void Init(Reward reward)
        {
            RewardContainer.SetActive(true);
            UnlockContainer.SetActive(false);

            // Currency rewards get a white type label and an icon named from the lowercased type,
            // such as "icon_magicpowder". Ingredients get a rarity-styled label and the
            // ingredient's own icon. Other reward types leave the label and icons as the row last
            // had them.
            switch (reward.RewardType)
            {
                case "Coin":
                case "Gem":
                case "Cash":
                case "MagicPowder":
                    RewardTypeText.color = Color.white;
                    RewardTypeText.text = UserService.GetUIText(reward.RewardType + "Text");
                    CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + reward.RewardType.ToLower());

                    IngredientIcon.gameObject.SetActive(false);
                    CurrencyIcon.gameObject.SetActive(true);
                    break;

                case "Ingredient":
                    var ingredient = UserService.GetIngredient(reward.RewardReferenceId);
                    ViewManager.UpdateRarityText(RewardTypeText, ingredient.Rarity);

                    IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);

                    IngredientIcon.gameObject.SetActive(true);
                    CurrencyIcon.gameObject.SetActive(false);
                    break;
            }

            // The amount is set for every reward type, formatted by ShortenNumberText.
            RewardAmountText.text = reward.RewardAmount.ShortenNumberText();

            RefreshLanguage();
        }

        public void Init(int unlockRecipeCount)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);
            
            UnlockIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_cookbook");
            // Unlocked recipes appear as a cookbook icon, with the count formatted into the
            // localized text.
            UnlockText.text = string.Format(UserService.GetUIText("DinerLevelUpPanelText4"), unlockRecipeCount);

            RefreshLanguage();
        }

        public void Init(Ingredient unlockIngredient)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);

            UnlockIcon.sprite = ViewManager.UIAtlas.GetSprite(unlockIngredient.Icon);
            ViewManager.UpdateRarityText(UnlockText, unlockIngredient.Rarity);

            RefreshLanguage();
        }

        public void Init(Tool unlockTool)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);
            
            UnlockIcon.sprite = ViewManager.UIAtlas.GetSprite(unlockTool.Icon);
            UnlockText.text = UserService.GetUIText(unlockTool.ToolType + "Text");

            RefreshLanguage();
        }

        public void Init(Customization customization)
        {
            RewardContainer.SetActive(false);
            UnlockContainer.SetActive(true);

            UnlockIcon.sprite = ViewManager.GetCustomizationSprite(customization.CustomizationId);

            // The three player parts share one label; every other customization type is labelled
            // as a decoration.
            switch (customization.CustomizationType)
            {
                case "PlayerHead":
                case "PlayerBody":
                case "PlayerHat":
                    UnlockText.text = UserService.GetUIText("PlayerCustomizationText");
                    break;

                default:
                    UnlockText.text = UserService.GetUIText("DecorationText");
                    break;
            }

            RefreshLanguage();
        }

        public void PlayFadeInAnimation()
        {
            // Activates the row, then starts it transparent at 0.9 scale. The 0.15 s fade finishes
            // before the 0.3 s OutBack scale, whose overshoot of 3 makes the row bounce past full
            // size.
            gameObject.SetActive(true);
            ButtonBackground.alpha = 0f;
            ButtonBackground.transform.localScale = Vector3.one * 0.9f;
            ButtonBackground.DOFade(1f, 0.15f);
            ButtonBackground.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 3f);
        }
    }
}
