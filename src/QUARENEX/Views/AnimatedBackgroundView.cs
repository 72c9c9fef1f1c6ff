/*
 * Shows and recolors an animated background. Background and foreground colors are picked by a
 * ColorCode name, and the background is layered by canvas sort order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class AnimatedBackgroundView : BaseView
    {
        public Canvas Canvas;
        public Image Background;
        public Image Foreground;

        /// <summary>
        /// Both tables hold the same four ColorCode keys; any other code makes the lookup in
        /// ShowAnimatedBackground throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, Color32> _BGColorDict = new Dictionary<string, Color32>()
        {
            { ColorCode.White, new Color32(238, 238, 238, 255) },
            { ColorCode.Blue, new Color32(128, 243, 249, 255) },
            { ColorCode.Purple, new Color32(191, 191, 243, 255) },
            { ColorCode.Yellow, new Color32(249, 213, 120, 255) }
        };

        private Dictionary<string, Color32> _FGColorDict = new Dictionary<string, Color32>()
        {
            { ColorCode.White, new Color32(255, 255, 255, 255) },
            { ColorCode.Blue, new Color32(159, 255, 239, 255) },
            { ColorCode.Purple, new Color32(211, 200, 255, 255) },
            { ColorCode.Yellow, new Color32(251, 225, 142, 255) }
        };

        public void ShowAnimatedBackground(string colorCode, int depth)
        {
            gameObject.SetActive(true);
            Background.color = _BGColorDict[colorCode];
            Foreground.color = _FGColorDict[colorCode];
            // A higher sortingOrder draws above a lower one within the same sorting layer.
            Canvas.sortingOrder = depth;
        }

        public void HideAnimatedBackground()
        {
            // Hiding only deactivates the object; the colors remain until the next show.
            gameObject.SetActive(false);
        }
    }
}
