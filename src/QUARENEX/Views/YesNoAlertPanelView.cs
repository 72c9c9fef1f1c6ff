/*
 * Two-button confirm dialog. Init sets the three texts and stores an optional callback; Yes closes
 * the panel and runs the callback, while No only closes it.
 */
using System;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class YesNoAlertPanelView : BasePanelView
    {
        public Text AlertText;
        public Text YesButtonText;
        public Text NoButtonText;
            
        /// <summary>
        /// Replaced on every Init call and null when no callback is given. OnNoButtonClick never
        /// invokes it.
        /// </summary>
        Action _callback;
            
        public void Init(string alertText, string yesText, string noText, Action callback = null)
        {
            AlertText.text = alertText;
            YesButtonText.text = yesText;
            NoButtonText.text = noText;
            _callback = callback;

            RefreshLanguage();
        }

        public void OnYesButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();

            if (_callback != null)
                _callback();
        }

        public void OnNoButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
