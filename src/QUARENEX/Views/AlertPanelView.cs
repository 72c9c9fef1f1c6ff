/*
 * Shows a message whose confirm button closes the panel, then runs the optional callback stored by
 * Init.
 */
using System;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class AlertPanelView : BasePanelView
    {
        public Text AlertText;
        private Action _callback;

        public void Init(string alertText, Action callback = null)
        {
            AlertText.text = alertText;
            _callback = callback;
            RefreshLanguage();
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Closed first, so the callback runs with this panel already hidden.
            Close();
            if (_callback != null)
            {
                _callback();
            }
        }
    }
}
