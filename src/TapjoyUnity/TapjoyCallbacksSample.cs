namespace TapjoyUnity
{
	using UnityEngine;

	/// <summary>
	/// This is a sample implementation of <see cref="TapjoyRuntimeCallbacks"/> which configures
	/// Fyber user id.
	/// </summary>
	public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
	{
		public override string GetFyberUserId()
		{
			// Returns an empty id, so no Fyber user id is configured.
			return string.Empty;
		}
	}
}
