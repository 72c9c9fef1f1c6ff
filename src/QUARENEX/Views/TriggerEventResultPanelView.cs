/*
 * Shows the outcome of a chosen trigger-event option and applies it when the player collects. Init
 * runs first: it hides the three result containers, then a switch on the option's OutputType turns
 * at most one back on and fills the title, description and button texts from UserService lookups.
 * OnCollectButtonClick then applies the option with the reference id that Init stored and leaves
 * through a scene-switch overlay. The option and the reference id are the only state the two
 * methods share.
 */
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class TriggerEventResultPanelView : BasePanelView
    {
        /// <summary>
        /// The option on display. Init sets it, and OnCollectButtonClick reads it again when the
        /// option is applied.
        /// </summary>
        public TriggerEventOption _triggerEventOption;
        public Text ResultTitleText;
        public GameObject EarnContainer;
        public Image EarnIcon;
        public Text EarnTypeText;
        public Text EarnAmountText;
        public GameObject EffectContainer;
        public Image EffectIcon;
        public Text EffectText;
        public GameObject CustomizationContainer;
        public Image CustomizationIcon;
        public Text ResultDescriptionText;
        public Text CollectButtonText;

        bool _hasDoubleVideoEventReward;
        /// <summary>
        /// Reference id passed to Init, defaulting to 0. It is used for the ingredient lookup and
        /// handed back to ApplyTriggerEventOption on collect.
        /// </summary>
        int _referenceId;

        public void Init(TriggerEventOption triggerEventOption, int referenceId = 0)
        {
            SoundManager.Play("SFX_reward");
            _triggerEventOption = triggerEventOption;
            _referenceId = referenceId;
            // The panel is reused, so every container starts hidden and the switch re-enables only
            // the one matching the output type. An unrecognised type leaves all three hidden, and
            // the texts keep whatever values they had before.
            EarnContainer.SetActive(false);
            EffectContainer.SetActive(false);
            CustomizationContainer.SetActive(false);
            // The option's own icon is put on both images first. The earn cases below overwrite
            // EarnIcon with a fixed or ingredient icon, so the option icon stays visible only
            // through EffectIcon.
            if (!string.IsNullOrEmpty(_triggerEventOption.Icon))
            {
                EarnIcon.sprite = ViewManager.UIAtlas.GetSprite(_triggerEventOption.Icon);
                EffectIcon.sprite = ViewManager.UIAtlas.GetSprite(_triggerEventOption.Icon);
            }
            // The amount is computed once and reused in three ways. It is shown as is in
            // EarnAmountText, multiplied by 100 for percentage effects, or cast to int and passed
            // to Converters.UnitTimerText for timer effects. EarnAmountText is filled even for
            // effect types, although its container stays hidden for them.
            var triggerEventOutputAmount = UserService.GetTriggerEventOptionOutputAmount(_triggerEventOption);
            EarnAmountText.text = triggerEventOutputAmount.ToString();
            switch (_triggerEventOption.OutputType)
            {
                // The four currency cases differ only in the type label and the fixed icon name.
                case "EarnCoin":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("CoinText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_coin");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnGem":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("GemText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_gem");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnCash":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("CashText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_cash");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnMagicPowder":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    EarnTypeText.text = UserService.GetUIText("MagicPowderText");
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_magicpowder");
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "EarnIngredient":
                    EarnContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    // The ingredient comes from the referenceId argument, not from the option. Its
                    // rarity sets the type label and its icon replaces EarnIcon.
                    var ingredient = UserService.GetIngredient(referenceId);
                    ViewManager.UpdateRarityText(EarnTypeText, ingredient.Rarity);
                    EarnIcon.sprite = ViewManager.UIAtlas.GetSprite(ingredient.Icon);
                    ResultDescriptionText.text = UserService.GetUIText("HereIsRewardText");
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                case "UnlockCustomization":
                    CustomizationContainer.SetActive(true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    // The customization is looked up by the option's OutputReferenceId. Its
                    // localised name is inserted into the YouReceivedText2 format string.
                    var customization = UserService.GetCustomization(triggerEventOption.OutputReferenceId);
                    CustomizationIcon.sprite = ViewManager.GetCustomizationSprite(customization.CustomizationId);
                    ResultDescriptionText.text = string.Format(UserService.GetUIText("YouReceivedText2"), UserService.GetOtherText("CustomizationName", customization.CustomizationId));
                    CollectButtonText.text = UserService.GetUIText("CollectText");
                    break;
                // Negative effects use the fail title, wrap the value in a red rich-text color tag
                // and label the button Okay instead of Collect.
                case "IncreaseCookPeriod":
                    EffectContainer.SetActive(true);
                    EffectText.text = "<color=#FF0000>+" + Converters.UnitTimerText((int)triggerEventOutputAmount, true) + "</color>";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventFailTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("IncreaseCookPeriodText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "DecreaseCookPeriod":
                    EffectContainer.SetActive(true);
                    // Percentage effects multiply the amount by 100; for example, an amount of
                    // 0.25 is shown as -25%.
                    EffectText.text = "-" + triggerEventOutputAmount * 100 + "%";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("DecreaseCookPeriodText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "AutoMagicPowder":
                    EffectContainer.SetActive(true);
                    // This timer value is shown without a sign or color, unlike the other timer
                    // effects.
                    EffectText.text = Converters.UnitTimerText((int)triggerEventOutputAmount, true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("InfiniteMagicPowderText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "IncreaseShopPrice":
                    EffectContainer.SetActive(true);
                    EffectText.text = "<color=#FF0000>+" + triggerEventOutputAmount * 100 + "%</color>";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventFailTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("IncreaseShopPriceText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "DecreaseShopPrice":
                    EffectContainer.SetActive(true);
                    EffectText.text = "-" + triggerEventOutputAmount * 100 + "%";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("DecreaseShopPriceText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "IncreaseShopRefreshTime":
                    EffectContainer.SetActive(true);
                    EffectText.text = "<color=#FF0000>+" + Converters.UnitTimerText((int)triggerEventOutputAmount, true) + "</color>";
                    ResultTitleText.text = UserService.GetUIText("TriggerEventFailTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("IncreaseShopRefreshTimeText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
                case "DecreaseShopRefreshTime":
                    EffectContainer.SetActive(true);
                    EffectText.text = "-" + Converters.UnitTimerText((int)triggerEventOutputAmount, true);
                    ResultTitleText.text = UserService.GetUIText("TriggerEventSuccessTitleText");
                    ResultDescriptionText.text = UserService.GetUIText("DecreaseShopRefreshTimeText");
                    CollectButtonText.text = UserService.GetUIText("OkayText");
                    break;
            }
            RefreshLanguage();
        }

        /// <summary>
        /// The stored option is applied with the stored reference id before the overlay starts. The
        /// overlay callback then closes this panel and the TriggerEventPanelView and resumes map
        /// music, with "Restaurant" passed as the overlay's target.
        /// </summary>
        public void OnCollectButtonClick()
        {
            SoundManager.PlayButtonCollect();
            UserService.ApplyTriggerEventOption(_triggerEventOption, _referenceId);

            ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() =>
            {
                Close();
                ViewManager.TriggerEventPanelView.Close();
                ViewManager.ResumeMapMusic();
            }, "Restaurant", false);
        }
    }
}
