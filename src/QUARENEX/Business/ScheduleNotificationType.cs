/*
 * String keys for kinds of scheduled notification, each equal to its own name, the kind of value
 * ScheduleNotificationText.ScheduleNotificationType holds as a plain string.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ScheduleNotificationType
	{
        public const string NoPetRandom = "NoPetRandom";
        public const string Random = "Random";
        public const string ShopRefresh = "ShopRefresh";
        public const string EmptyCookSpot = "EmptyCookSpot";
        public const string AllCookSpotFinish = "AllCookSpotFinish";
    }
}
