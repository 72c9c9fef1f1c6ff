/*
 * Animated loading label. Init picks a base word from the saved language code, or from the device
 * language when no code is saved, and starts a coroutine. The coroutine appends one, two, then
 * three dots in a repeating cycle, waiting half a second of real time per step, until the object's
 * own active flag is turned off.
 */
using System.Collections;
using System.Collections.Generic;

using QUARENEX.Business;
using Melsatra;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace QUARENEX.Views
{
	public class LoadingTextView : BasePanelView
	{
		/************* Inspector variables *************/
		public Text LoadingText;

		/************* Private variables *************/
		private string _loadingText;
		/// <summary>
		/// Dot-cycle position from 0 to 2. It is not reset by Init, so a restart continues where
		/// the cycle left off.
		/// </summary>
		private int _loadAnimationFrame;

		public void Init()
		{
			// With no saved key the device language selects the label, falling back to the
			// default.
			if (!PlayerPrefs.HasKey("language"))
			{
				if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
				{
					_loadingText = "載入中";
				}
				else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
				{
					_loadingText = "载入中";
				}
				else if (Application.systemLanguage == SystemLanguage.French)
				{
					_loadingText = "Chargement";
				}
				else if (Application.systemLanguage == SystemLanguage.Japanese)
				{
					_loadingText = "ロード中";
				}
				else if (Application.systemLanguage == SystemLanguage.Korean)
				{
					_loadingText = "불러오는 중";
				}
				else if (Application.systemLanguage == SystemLanguage.Thai)
				{
					_loadingText = "กำลังโหลด";
				}
				else
				{
					_loadingText = "Loading";
				}
			}
			else
			{
				// Saved codes mirror the device-language branch, without trailing dots because the
				// coroutine adds them.
				string loadedLanguage = PlayerPrefs.GetString("language");

				if (loadedLanguage == "zhTW")
				{
					_loadingText = "載入中";
				}
				else if (loadedLanguage == "zhCN")
				{
					_loadingText = "载入中";
				}
				else if (loadedLanguage == "FR")
				{
					_loadingText = "Chargement";
				}
				else if (loadedLanguage == "JP")
				{
					_loadingText = "ロード中";
				}
				else if (loadedLanguage == "KR")
				{
					_loadingText = "불러오는 중";
				}
				else if (loadedLanguage == "TH")
				{
					_loadingText = "กำลังโหลด";
				}
				else
				{
					_loadingText = "Loading";
				}
			}
			
			StartCoroutine(LoadingAnimation());
		}

		public IEnumerator LoadingAnimation()
		{
			// Checks only the object's own active flag; the loop exits once that flag is off.
			while (gameObject.activeSelf) {
				switch(_loadAnimationFrame) {
					case 0:
						LoadingText.text = string.Format ("{0}.", _loadingText);
						break;
					case 1:
						LoadingText.text = string.Format ("{0}..", _loadingText);
						break;
					case 2:
						LoadingText.text = string.Format ("{0}...", _loadingText);
						break;
				}
				// Wraps 0, 1, 2 back to 0. For example, frame 2 shows three dots and the next pass
				// shows one.
				_loadAnimationFrame = (_loadAnimationFrame + 1) % 3;
				// A real-time wait keeps the dots moving when the time scale is zero.
				yield return new WaitForSecondsRealtime(0.5f);
			}
		}
	}
}
