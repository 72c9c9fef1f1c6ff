/*
 * Drives the settings panel: music and sound toggles, language selection, Facebook connect state,
 * purchase restore and several link buttons. Init loads both volumes from PlayerPrefs with a
 * default of 1 and pushes them through UpdateMusicVolume and UpdateSoundVolume. Those methods
 * persist the value, hand it to SoundManager and swap the on/off buttons, after which Init hides
 * the cloud-save, restore and language containers. The toggle handlers flip a volume between 0 and
 * 1 and rerun the same update path. Language buttons store a language code, recolor the picker and
 * ask ViewManager to refresh every view, while RefreshLanguage rebuilds the three labels that are
 * assembled in code.
 */
namespace QUARENEX.Views
{
    using DG.Tweening;
    using QUARENEX.Business;
    using QUARENEX.Services;
    using Melsatra;
    using UnityEngine;
    using UnityEngine.UI;

    public class SettingPanelView : BasePanelView
    {
        #region Properties

        private QUARENEXFacebookService _FacebookService;
        /// <summary>
        /// Looked up with SC.TryResolve; while the backing field stays null, each read repeats the
        /// lookup.
        /// </summary>
        public QUARENEXFacebookService FacebookService
        {
            get
            {
                if (_FacebookService == null)
                {
                    SC.TryResolve<QUARENEXFacebookService>(out _FacebookService);
                }
                return _FacebookService;
            }
        }

        #endregion Properties

        #region Variables

        public Text MusicText;
        public Button MusicOnButton;
        public Button MusicOffButton;

        public Text SoundText;
        public Button SoundOnButton;
        public Button SoundOffButton;

        public Button CloudSaveButton;
        public Button RestoreButton;
        public Text FacebookConnectText;

        /// <summary>
        /// Picker opened by OnLanguageButtonClick. Each language has a background Image and a Text
        /// whose Shadow components mark the selected entry.
        /// </summary>
        public GameObject LanguageContainer;
        public Image ENBackground;
        public Image ZHTWBackground;
        public Image ZHCNBackground;
        public Image FRBackground;
        public Image JPBackground;
        public Image KRBackground;
        public Image THBackground;

        public Text ENText;
        public Text ZHTWText;
        public Text ZHCNText;
        public Text FRText;
        public Text JPText;
        public Text KRText;
        public Text THText;
        #endregion Variables

        #region Private Variables

        /// <summary>
        /// The toggle handlers only change a volume that is exactly 0 or 1; any other value read
        /// from PlayerPrefs is left as it is by a click.
        /// </summary>
        private float _musicVolume;
        private float _soundVolume;

        #endregion Private Variables

        #region Unity Methods

        #endregion Unity Methods

        #region Public Methods

        public void Init()
        {
            // Volumes are read before the Update calls, which write them straight back. A missing
            // key yields 1, which is shown as on.
            _musicVolume = PlayerPrefs.GetFloat("music_volume", 1f);
            _soundVolume = PlayerPrefs.GetFloat("sound_volume", 1f);

            UpdateMusicVolume();
            UpdateSoundVolume();
            InvokeCommitDatabase();
            // The cloud-save and restore buttons start hidden.
            CloudSaveButton.gameObject.SetActive(false);
            RestoreButton.gameObject.SetActive(false);

            UpdateFacebookConnectText();
            LanguageContainer.SetActive(false);

            // Resets the vertical anchored position of the first child VerticalLayoutGroup to 0 on
            // every Init.
            RectTransform rectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);
            RefreshLanguage();
        }

        public void UpdateMusicVolume()
        {
            // Persists, applies and redraws in one step, and every change to _musicVolume goes
            // through here. The on button shows for any value above 0, and the off button only for
            // exactly 0.
            PlayerPrefs.SetFloat("music_volume", _musicVolume);
            SoundManager.MusicVolume = _musicVolume;
            MusicOnButton.gameObject.SetActive(_musicVolume > 0);
            MusicOffButton.gameObject.SetActive(_musicVolume == 0f);
            UpdateMusicText();
        }

        public void UpdateMusicText()
        {
            // The label reads On only when the volume is exactly 1 and Off otherwise, using the
            // current language's strings for the caption and the state.
            MusicText.text = UserService.GetUIText("MusicText") + ": " + (_musicVolume == 1f ? UserService.GetUIText("OnText") : UserService.GetUIText("OffText"));
        }

        public void UpdateSoundVolume()
        {
            // Same steps as UpdateMusicVolume, applied to the sound volume and
            // SoundManager.SoundVolume.
            PlayerPrefs.SetFloat("sound_volume", _soundVolume);
            SoundManager.SoundVolume = _soundVolume;
            SoundOnButton.gameObject.SetActive(_soundVolume > 0);
            SoundOffButton.gameObject.SetActive(_soundVolume == 0f);
            UpdateSoundText();
        }

        public void UpdateSoundText()
        {
            SoundText.text = UserService.GetUIText("SoundText") + ": " + (_soundVolume == 1f ? UserService.GetUIText("OnText") : UserService.GetUIText("OffText"));
        }

        public void OnMusicButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Toggles 0 to 1 and 1 to 0. The else-if keeps a value just set to 1 by the first
            // branch from being flipped straight back to 0.
            if (_musicVolume == 0f)
            {
                _musicVolume = 1f;
            }
            else if (_musicVolume == 1f)
            {
                _musicVolume = 0f;
            }
            UpdateMusicVolume();
        }

        public void OnSoundButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (_soundVolume == 0f)
            {
                _soundVolume = 1f;
            }
            else if (_soundVolume == 1f)
            {
                _soundVolume = 0f;
            }
            UpdateSoundVolume();
        }

        public void OnFollowUsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.OpenFacebookLink();
        }

        public void OnMelsatraButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Opens a fixed external address through Application.OpenURL.
            Application.OpenURL("http://www.melsatra.example");
        }

        public void OnCloudSaveButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // CloudActionPanelView is initialised with false and a null callback before it is
            // shown.
            ViewManager.CloudActionPanelView.Init(false, null);
            ViewManager.CloudActionPanelView.Show(true);
        }

        public void OnRestoreButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // IAPService is resolved on each click. The callback shows the same alert panel with
            // either the success or the failure text.
            SC.Resolve<IAPService>().Restore(delegate(bool success)
            {
                if(success)
                {
                    ViewManager.AlertPanelView.Show(true);
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("RestoreSuccessText"), null);
                }
                else
                {
                    ViewManager.AlertPanelView.Show(true);
                    ViewManager.AlertPanelView.Init(UserService.GetUIText("RestoreFailText"), null);
                }
            });
        }

        /// <summary>
        /// Branches on IsLoggedIn. When logged out, it opens the connect panel, whose completion
        /// callback refreshes the label. When logged in, it shows the loading view and logs out,
        /// and the callback closes the loading view and refreshes the label.
        /// </summary>
        public void OnFacebookConnectButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (!FacebookService.IsLoggedIn)
            {
                ViewManager.FBConnectPanelView.Show(true);
                ViewManager.FBConnectPanelView.Init(delegate
                {
                    UpdateFacebookConnectText();
                });
            }
            else
            {
                ViewManager.LoadingTextView.Show(true);
                ViewManager.LoadingTextView.Init();
                FacebookService.Logout(delegate (bool logout)
                {
                    Debug.Log("IsFBHadLogined: " + FacebookService.IsFBHadLogined);
                    Debug.Log("IsLoggedIn: " + FacebookService.IsLoggedIn);
                    ViewManager.LoadingTextView.Close();
                    UpdateFacebookConnectText();
                });
            }
        }

        /// <summary>
        /// The label follows IsFBHadLogined, while the connect button branches on IsLoggedIn.
        /// </summary>
        public void UpdateFacebookConnectText()
        {
            if (FacebookService.IsFBHadLogined)
                FacebookConnectText.text = UserService.GetUIText("FacebookConnectedText");
            else
                FacebookConnectText.text = UserService.GetUIText("FacebookNotConnectedText");
        }

        public void OnCreditsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
        }
        public void OnMailButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SendSupportMail();
        }

        /// <summary>
        /// The picker is recolored as it opens, so the current language is highlighted at once.
        /// </summary>
        public void OnLanguageButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            LanguageContainer.SetActive(true);
            UpdateLanguageBackground();
        }

        public void OnCloseLanguageButtonClick()
        {
            SoundManager.PlayButtonClose();
            LanguageContainer.SetActive(false);
        }

        /// <summary>
        /// Each language handler stores its code, rehighlights the picker and refreshes every view
        /// through ViewManager. The code must match the string compared in UpdateLanguageBackground
        /// exactly, including case, such as "zhTW".
        /// </summary>
        public void OnENButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("EN");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnZHTWButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("zhTW");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnZHCNButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("zhCN");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnFRButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("FR");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnJPButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("JP");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnKRButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("KR");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        public void OnTHButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLanguage("TH");
            UpdateLanguageBackground();
            ViewManager.RefreshLanguage();
        }

        /// <summary>
        /// The selected language's button gets the blue sprite and the others the green one. If
        /// CurrentLanguage matches none of the seven codes, all seven stay green.
        /// </summary>
        public void UpdateLanguageBackground()
        {
            ENBackground.sprite = UserService.CurrentLanguage == "EN" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s");
            ZHTWBackground.sprite = UserService.CurrentLanguage == "zhTW" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s");
            ZHCNBackground.sprite = UserService.CurrentLanguage == "zhCN" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s");
            FRBackground.sprite = UserService.CurrentLanguage == "FR" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s");
            JPBackground.sprite = UserService.CurrentLanguage == "JP" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s");
            KRBackground.sprite = UserService.CurrentLanguage == "KR" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s");
            THBackground.sprite = UserService.CurrentLanguage == "TH" ? ViewManager.UIAtlas.GetSprite("button_blue_s") : ViewManager.UIAtlas.GetSprite("button_green_s");

            // GetComponents<Shadow> also returns Outline components, since Outline derives from
            // Shadow, so each outline on a label is recolored to match its button.
            Shadow[] shadows = ENText.GetComponents<Shadow>();
            foreach(Shadow shadow in shadows)
            {
                shadow.effectColor = UserService.CurrentLanguage == "EN" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            shadows = ZHTWText.GetComponents<Shadow>();
            foreach (Shadow shadow in shadows)
            {
                shadow.effectColor = UserService.CurrentLanguage == "zhTW" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            shadows = ZHCNText.GetComponents<Shadow>();
            foreach (Shadow shadow in shadows)
            {
                shadow.effectColor = UserService.CurrentLanguage == "zhCN" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            shadows = FRText.GetComponents<Shadow>();
            foreach (Shadow shadow in shadows)
            {
                shadow.effectColor = UserService.CurrentLanguage == "FR" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            shadows = JPText.GetComponents<Shadow>();
            foreach (Shadow shadow in shadows)
            {
                shadow.effectColor = UserService.CurrentLanguage == "JP" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            shadows = KRText.GetComponents<Shadow>();
            foreach (Shadow shadow in shadows)
            {
                shadow.effectColor = UserService.CurrentLanguage == "KR" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
            shadows = THText.GetComponents<Shadow>();
            foreach (Shadow shadow in shadows)
            {
                shadow.effectColor = UserService.CurrentLanguage == "TH" ? OutlineColor.BlueOutline : OutlineColor.GreenOutline;
            }
        }

        /// <summary>
        /// These three labels are built from GetUIText when called, so they are rebuilt here after
        /// a language change; the base call handles the rest of the panel.
        /// </summary>
        public override void RefreshLanguage()
        {
            UpdateMusicText();
            UpdateSoundText();
            UpdateFacebookConnectText();
            base.RefreshLanguage();
        }

        #endregion Public Methods

    }
}
