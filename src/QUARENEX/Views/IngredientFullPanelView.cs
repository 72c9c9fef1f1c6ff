/*
 * Panel shown when ingredient storage is full. Confirming plays a click sound, then behind a quick
 * black-out overlay closes the shop and this panel, resets the HUD menu and opens the ingredient
 * panel.
 */
using QUARENEX.Services;

using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
	public class IngredientFullPanelView : BasePanelView 
	{
		public IngredientFullPanelView() {}

		public void Init()
		{
			RefreshLanguage();
		}

		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() => {
				ViewManager.ShopPanelView.Close();

				Close();

				ViewManager.HUDView.ToggleMenu("None");

				
				ViewManager.IngredientPanelView.Show(true);
				ViewManager.IngredientPanelView.Init();
			});
		}
	}
}
