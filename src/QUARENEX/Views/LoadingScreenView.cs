/*
 * Loading screen that takes its label from the saved language setting, or from the device language
 * when none is saved, and blinks between two sprites. FixedUpdate swaps the sprites' colors every
 * 0.4 seconds of fixed time, choosing the direction by which sprite is currently opaque.
 * PlayCloseAnimation fades the content out over one second and then destroys the whole object.
 */
using QUARENEX.Business;
using Melsatra;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace QUARENEX.Views
{
	public class LoadingScreenView : BasePanelView 
	{
		/************* Inspector variables *************/
		public CanvasGroup Content;
		public Image LoadingSprite;
		public Image LoadingSprite2;
		public Text LoadingText;

		/************* Private variables *************/
		private string _loadingText;
		/// <summary>
		/// Seconds left until the next sprite swap; reset to 0.4 after each swap.
		/// </summary>
		private float _countdown = 0.4f;



		public void Init()
		{
			// With no saved "language" key the device language decides, and any language not
			// matched gets the default label.
			if (!PlayerPrefs.HasKey("language"))
			{
				if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
				{
					_loadingText = "載入中...";
				}
				else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
				{
					_loadingText = "载入中...";
				}
				else if (Application.systemLanguage == SystemLanguage.French)
				{
					_loadingText = "Chargement...";
				}
				else if (Application.systemLanguage == SystemLanguage.Japanese)
				{
					_loadingText = "ロード中...";
				}
				else if (Application.systemLanguage == SystemLanguage.Korean)
				{
					_loadingText = "불러오는 중...";
				}
				else if (Application.systemLanguage == SystemLanguage.Thai)
				{
					_loadingText = "กำลังโหลด...";
				}
				else
				{
					_loadingText = "Loading...";
				}
			}
			else
			{
				// Saved codes map to the same labels as the device-language branch above.
				string loadedLanguage = PlayerPrefs.GetString("language");

				if (loadedLanguage == "zhTW")
				{
					_loadingText = "載入中...";
				}
				else if (loadedLanguage == "zhCN")
				{
					_loadingText = "载入中...";
				}
				else if (loadedLanguage == "FR")
				{
					_loadingText = "Chargement...";
				}
				else if (loadedLanguage == "JP")
				{
					_loadingText = "ロード中...";
				}
				else if (loadedLanguage == "KR")
				{
					_loadingText = "불러오는 중...";
				}
				else if (loadedLanguage == "TH")
				{
					_loadingText = "กำลังโหลด...";
				}
				else
				{
					_loadingText = "Loading...";
				}
			}

			// Starts with the first sprite opaque white and the second fully transparent, the
			// state that FixedUpdate toggles from.
			LoadingSprite.color = new Color(1, 1, 1, 1);
			LoadingSprite2.color = new Color(0, 0, 0, 0);

			LoadingText.text = _loadingText;
		}

		public void FixedUpdate()
		{
			if (LoadingSprite == null && LoadingSprite2 == null)
				return;
			
			// Counts down in fixed-timestep units. For example, with a 0.02 step a swap happens
			// about every 20 fixed updates.
			_countdown -= Time.fixedDeltaTime;

			if (_countdown <= 0)
			{
				_countdown = 0.4f;

				// Comparing alpha to exactly 1 works here because the code only ever assigns an
				// alpha of 1 or 0.
				if (LoadingSprite.color.a == 1)
				{
					LoadingSprite.color = new Color(0, 0, 0, 0);
					LoadingSprite2.color = new Color(1, 1, 1, 1);
				}
				else
				{
					LoadingSprite.color = new Color(1, 1, 1, 1);
					LoadingSprite2.color = new Color(0, 0, 0, 0);
				}
			}
		}

		public void PlayCloseAnimation()
		{
			// SetUpdate(true) lets the fade run even when the time scale is zero; the object is
			// destroyed only after the fade completes.
			Content.DOFade(0, 1).SetUpdate(true).OnComplete(() => {
				Destroy(gameObject);
			});
		}
	}
}
