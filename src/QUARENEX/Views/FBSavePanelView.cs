using QUARENEX.Services;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    /// <summary>
    /// Opened after connecting when Facebook already holds a save: shows that save beside this
    /// game, then either saves this game to Facebook over it or hands the Facebook save to the
    /// restore panel.
    /// </summary>
    public class FBSavePanelView : BasePanelView
    {
        private QUARENEXFacebookService _FacebookService;

        public GameObject SaveContainer;
        public Text FBDinerLevelText;
        public Text FBCoinText;
        public Text FBGemText;
        public Text DinerLevelText;
        public Text CoinText;
        public Text GemText;

        public GameObject ResultContainer;
        public Text ResultText;

        public QUARENEXFacebookService FacebookService
        {
            get
            {
                if (_FacebookService == null)
                {
                    SC.TryResolve(out _FacebookService);
                }

                return _FacebookService;
            }
        }

        private FBSaveDataInfo _fbSaveDataInfo;

        public void Init(FBSaveDataInfo fbSaveDataInfo)
        {
            _fbSaveDataInfo = fbSaveDataInfo;

            SaveContainer.SetActive(true);
            ResultContainer.SetActive(false);

            FBDinerLevelText.text = _fbSaveDataInfo.DinerLevel.ToString();
            FBCoinText.text = _fbSaveDataInfo.Coin.ShortenNumberText();
            FBGemText.text = _fbSaveDataInfo.Gem.ShortenNumberText();

            DinerLevelText.text = UserService.UserData.DinerLevel.ToString();
            CoinText.text = UserService.UserData.UserCoin.ShortenNumberText();
            GemText.text = UserService.UserData.UserGem.ShortenNumberText();

            RefreshLanguage();
        }

        /// <summary>
        /// Keeping this game clears the pending restore, which SaveData otherwise refuses, so the
        /// upload replaces the Facebook save.
        /// </summary>
        public void OnSaveButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            FacebookService.HasSaveToRestore = false;

            FacebookService.SaveData((success) =>
            {
                SaveContainer.SetActive(false);
                ResultContainer.SetActive(true);
                ResultText.text = UserService.GetUIText(success ? "FBSaveSuccessText" : "FBSaveFailText");
            });
        }

        public void OnRestoreButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Close();

            ViewManager.FBRestorePanelView.Show(true);
            ViewManager.FBRestorePanelView.Init(_fbSaveDataInfo);
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
