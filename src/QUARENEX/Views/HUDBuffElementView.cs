/*
 * Shows one buff in the HUD with its icon and remaining time. Init binds the buff, sets the icon
 * and subscribes to RemainTime, so each change rewrites the text. The element hides once the time
 * reaches zero and reappears if it rises again.
 */
using Melsatra;

using System;
using System.Linq.Expressions;

using UnityEngine;
using UnityEngine.UI;

using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class HUDBuffElementView : BaseElementView
	{
        public UserBuff UserBuff { get; set; }
        public Image BuffIcon;
        public Text BuffRemainText;

        public void Init(UserBuff userBuff)
        {
            this.UpdateScrollRect();

            this.UserBuff = userBuff;
            this.BuffIcon.sprite = ViewManager.UIAtlas.GetSprite(this.UserBuff.Buff.Icon);
            this.Resubcribe();
        }

        public void Resubcribe()
        {
            this.AddDisposable(
                PropertyWeakSubscription.Subscribe<UserBuff, int>(this.UserBuff,
                                                                    () => this.UserBuff.RemainTime,
                                                                    this.OnRemainTimeChanged));

            // The immediate call sets the text and visibility before the first RemainTime change
            // arrives.
            this.OnRemainTimeChanged();
        }

        public void OnRemainTimeChanged()
        {
            // Zero or negative time hides the element. The activeSelf checks skip SetActive calls
            // that would change nothing.
            if (this.UserBuff.RemainTime > 0)
            {
                if(!this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(true);
                }

                var timeStr = Converters.UnitTimerText(this.UserBuff.RemainTime, true, 2);
                this.BuffRemainText.text = timeStr;
            }
            else if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
	}
}
