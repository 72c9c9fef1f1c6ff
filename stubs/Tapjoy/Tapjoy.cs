// Stand-in for the Tapjoy SDK: there is no Tapjoy server, so events are logged as they would be
// sent, and no connection is ever made.
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();

		public static event OnConnectSuccessHandler OnConnectSuccess;
		public static event OnConnectFailureHandler OnConnectFailure;

		public static void TrackEvent(string name, long value)
		{
			Debug.Log("Tapjoy TrackEvent: name=" + name + " value=" + value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			Debug.Log("Tapjoy TrackEvent: category=" + category + " name=" + name + " parameter1=" + parameter1 + " parameter2=" + parameter2 + " value=" + value);
		}
	}

	// The hooks that the app gives the SDK.
	public class TapjoyRuntimeCallbacks
	{
		public virtual string GetFyberUserId()
		{
			return null;
		}
	}
}

namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		// There is no Android side to bind to here.
		public static void Install()
		{
		}
	}
}
