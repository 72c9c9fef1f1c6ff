/*
 * Notice panel: Init refreshes its localized text, and the confirm button plays a click sound and
 * closes it.
 */
using QUARENEX.Services;

using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class NoAdsPanelView : BasePanelView 
	{
		public NoAdsPanelView() {}

		public void Init()
		{
			RefreshLanguage();
		}

		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close();
		}
	}
}
