/*
 * Connects the app to Tapjoy: Init hooks logging handlers onto the SDK's connect success and
 * failure events, and TrackEvent forwards event names, optionally with a string value. Each Init
 * call adds one more subscription, so Init is paired with ClearAllDelegate.
 */
namespace QUARENEX.Services
{
    using UnityEngine;
    using TapjoyUnity;

    public class TapjoyService
    {
        public TapjoyService()
        {
        }

        public void Init()
        {
            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
            Tapjoy.OnConnectFailure += HandleConnectFailure;
            Debug.Log ("Tapjoy init");

        }

        public void TrackEvent(string eventName)
        {
            Tapjoy.TrackEvent (eventName, 0);
        }
        public void TrackEvent(string eventName, string value)
        {
            Tapjoy.TrackEvent (null, eventName, value, null, 1);
        }

        public void HandleConnectSuccess()
        {
            Debug.Log ("Tapjoy Handle Connect Success");
        }

        public void HandleConnectFailure()
        {
            Debug.Log ("Tapjoy Handle Connect Failure");
        }

        public void ClearAllDelegate()
        {
            // Removing a handler that is not subscribed leaves the event unchanged.
            Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
            Tapjoy.OnConnectFailure -= HandleConnectFailure;
        }
    }
}
