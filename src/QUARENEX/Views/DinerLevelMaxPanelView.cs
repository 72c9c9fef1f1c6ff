/*
 * Shows a simple panel; Init refreshes its localized text, and the confirm button plays the click
 * sound and closes it.
 */
using QUARENEX.Models;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views

{
    public class DinerLevelMaxPanelView : BasePanelView

    {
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
