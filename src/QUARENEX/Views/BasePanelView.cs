/*
 * Panel lifecycle. Show activates the panel, optionally plays the intro animation and registers
 * with ViewManager. Close releases subscriptions and update jobs, hides the panel, unregisters it
 * and stops its coroutines.
 */
using UnityEngine;

namespace QUARENEX.Views
{
    public class BasePanelView : BaseUIView
    {
        public UIAnimation TransitionInAnimation;

        public bool IsShowing()
        {
            return this.gameObject.activeSelf;
        }

        public virtual void Show(bool playAnimation = true)
        {
            this.gameObject.SetActive(true);
            if (playAnimation && TransitionInAnimation != null)
            {
                TransitionInAnimation.Play();
            }

            // If ViewManager is unresolved, the panel still shows but is not listed.
            if (ViewManager != null)
            {
                ViewManager.AddToDisplayPanelList(this);
            }
        }

        public virtual void Close()
        {
            Dispose(true);
            this.gameObject.SetActive(false);
            if (ViewManager != null)
            {
                ViewManager.RemoveFromDisplayPanelList(this);
            }
            this.StopAllCoroutines();
        }

        public virtual void OnCloseButtonClick()
        {
            SoundManager.PlayButtonClose();
            Close();
        }
    }
}
