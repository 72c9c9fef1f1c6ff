/*
 * Asks the player for a rating and records each choice through UserService.TrackStats. A low
 * rating swaps to a mail container that can send a support mail. A high rating also sends an
 * AppsFlyer event when that service resolves, then opens the app link and closes.
 */
using System.Collections.Generic;
using QUARENEX.Services;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Views
{
	/// <summary>
	/// Rate us panel view.
	/// </summary>
	public class RateUsPanelView : BasePanelView
	{
		#region Private Properties

		private AppsFlyerService _AppsFlyerService;

		/// <summary>
		/// Resolved lazily through SC on first access; if resolution fails it stays null and is
		/// retried on the next read.
		/// </summary>
		public AppsFlyerService AppsFlyerService {
			get {
				if (_AppsFlyerService == null) {
					SC.TryResolve (out _AppsFlyerService);
				}
				return _AppsFlyerService;
			}
		}

		#endregion

		#region UI Properties

		public GameObject RateUsContainer;
		public GameObject MailContainer;

		#endregion

		public void Init ()
		{
			// Each Init records an open event and resets to the rating container.
			UserService.TrackStats ("rateus_open", string.Empty, string.Empty, string.Empty);
			RateUsContainer.SetActive (true);
			MailContainer.SetActive (false);
			RefreshLanguage ();
		}

		public void OnLowRatingButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			UserService.TrackStats ("rateus_rating", "1-4", string.Empty, string.Empty);
			RateUsContainer.SetActive (false);
			MailContainer.SetActive (true);
		}

		public void OnHighRatingButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			UserService.TrackStats ("rateus_rating", "5", string.Empty, string.Empty);
			if (AppsFlyerService != null) {
				AppsFlyerService.TrackEvent ("five_star_rating", new Dictionary<string, string> ());
			}
			ViewManager.OpenAppLink ();
			Close ();
		}

		public void OnConfirmButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			Close ();
		}
		
		public void OnMailButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			ViewManager.SendSupportMail ();
		}
	}
}
