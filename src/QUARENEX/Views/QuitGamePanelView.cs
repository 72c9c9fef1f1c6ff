/*
 * Confirms quitting: Init refreshes the text, No closes the panel, and Yes calls Application.Quit
 * after a click sound.
 */
using UnityEngine;

namespace QUARENEX.Views
{
	/// <summary>
	/// Quit game panel view.
	/// </summary>
	public class QuitGamePanelView : BasePanelView
	{
		public void Init ()
		{
			RefreshLanguage ();
		}	

		public void OnNoButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			Close ();
		}
		
		public void OnYesButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			Application.Quit ();
		}
	}
}
