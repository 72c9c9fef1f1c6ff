// Stand-in for the IronSource SDK: only the integration check, which logs what it would check.
using UnityEngine;

public class IronSource
{
	static readonly IronSource _agent = new IronSource();

	public static IronSource Agent { get { return _agent; } }

	public void validateIntegration()
	{
		Debug.Log("IronSource: validateIntegration (no ad network on this platform)");
	}
}
