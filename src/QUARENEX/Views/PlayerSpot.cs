/*
 * String constants naming player spots: the kitchen stand spot and three numbered check spots.
 */
namespace QUARENEX.Views {
    public class PlayerSpot {
        public const string KitchenStandSpot = "KitchenStandSpot";
        public const string CheckSpot1 = "CheckSpot1";
        public const string CheckSpot2 = "CheckSpot2";
        public const string CheckSpot3 = "CheckSpot3";
    }
}
