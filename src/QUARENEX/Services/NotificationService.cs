/*
 * Keeps the UserService given to Init, and its static notification handler logs the text of each
 * message it receives.
 */
using UnityEngine;

namespace QUARENEX.Services
{
    public class NotificationService
    {
        private UserService _userService;

        public void Init(UserService userService)
        {
            _userService = userService;
        }

        private static void OnNotificationReceived(string message, System.Collections.Generic.Dictionary<string, object> additionalData, bool isActive)
        {
            Debug.Log("recevie notification: " + message);
        }

        public void ScheduleLocalNotification()
        {

        }
    }
}
