/*
 * Shows one reward row with its type label, icon and shortened amount, and can play an entrance
 * tween.
 */
namespace QUARENEX.Views
{
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Models;

public class RewardElementView : BaseElementView
{
  public CanvasGroup ButtonBackground;
  public Image CurrencyIcon;
  public Image IngredientIcon;
  public Text RewardTypeText;
  public Text RewardAmountText;

  public void Init(Reward reward)
  {
    // Currency types take their sprite from the lowercased type name, so "MagicPowder" becomes
    // "icon_magicpowder". A type not listed here leaves the icons and label untouched, while the
    // amount below is still updated.
    switch (reward.RewardType) {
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
    RewardAmountText.text = Converters.ShortenNumberText(reward.RewardAmount);
  }

  /// <summary>
  /// Starts invisible at 90% scale, fades in over 0.15 s and grows to full size over 0.3 s. The
  /// OutBack ease with overshoot 3 makes the row swell past full size briefly before it settles.
  /// </summary>
  public void PlayFadeInAnimation()
  {
    gameObject.SetActive(true);
    ButtonBackground.alpha = 0;
    ButtonBackground.transform.localScale = Vector3.one * 0.9f;
    ButtonBackground.DOFade(1f, 0.15f);
    ButtonBackground.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 3f);
  }
}
}
