/*
 * String names for HUD menu states. GameOverlayView compares map types against Kitchen.
 */
using UnityEngine;

namespace QUARENEX.Views
{
    public class HUDMenuType
    {
        public const string Kitchen = "Kitchen";
        public const string Cook = "Cook";
        public const string Upgrade = "Upgrade";
        public const string Edit = "Edit";
        public const string None = "None";
    }
}
