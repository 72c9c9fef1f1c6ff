using QUARENEX.Services;
using Melsatra;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    /// <summary>
    /// Asks whether to replace this game with the save kept on Facebook; restoring writes that
    /// save over the user database and reloads MainScene, as the start-up cloud restore does.
    /// </summary>
    public class FBRestorePanelView : BasePanelView
    {
        private QUARENEXFacebookService _FacebookService;
        private CloudService _CloudService;

        public Text DinerLevelText;
        public Text CoinText;
        public Text GemText;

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

        public CloudService CloudService
        {
            get
            {
                if (_CloudService == null)
                {
                    _CloudService = SC.Resolve<CloudService>();
                }

                return _CloudService;
            }
        }

        private FBSaveDataInfo _fbSaveDataInfo;

        public void Init(FBSaveDataInfo fbSaveDataInfo)
        {
            _fbSaveDataInfo = fbSaveDataInfo;

            DinerLevelText.text = _fbSaveDataInfo.DinerLevel.ToString();
            CoinText.text = _fbSaveDataInfo.Coin.ShortenNumberText();
            GemText.text = _fbSaveDataInfo.Gem.ShortenNumberText();

            RefreshLanguage();
        }

        public void OnRejectButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// The purchase handlers are let go, the game saved and the database closed, as a reset
        /// does, before the file is replaced; the reloaded scene then opens the restored save.
        /// </summary>
        public void OnRestoreButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();

            SC.Resolve<IAPService>().ClearAllDelegate();
            UpdateManager.QuitGame();
            SC.Resolve<ProjectSQLiteDatabaseService>().Disconnect();

            CloudService.RestoreDatabaseFromCloud(_fbSaveDataInfo.Data, "user.gamedata");
            FacebookService.HasSaveToRestore = false;

            UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
        }
    }
}
