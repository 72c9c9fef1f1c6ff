/*
 * Fills each listed Text from UserService.GetUIText, using the Text object's name as the lookup
 * key; null entries are logged rather than fatal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public abstract class BaseUIView : BaseView
    {
        public List<Text> UITextList = new List<Text>();
        
        public virtual void RefreshLanguage()
        {
            foreach (var text in UITextList)
            {
                if (text != null)
                {
                    // Renaming the GameObject changes which text it receives.
                    text.text = UserService.GetUIText(text.name);
                }
                else
                {
                    Debug.LogWarning(gameObject.name + " has null UIText element");
                }
            }
        }
    }
}
