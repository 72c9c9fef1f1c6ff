// Stand-in for the Tenjin attribution SDK wrapper: logs what would be sent.
using UnityEngine;
using UnityEngine.Purchasing;

namespace QUARENEX.Services
{
	public class TenjinService
	{
		public void Init()
		{
			Debug.Log("tenjin: connect");
		}

		public void Reconnect()
		{
			Debug.Log("tenjin: connect");
		}

		public void TrackEvent(string eventName)
		{
			Debug.Log("tenjin: event " + eventName);
		}

		public void TrackEvent(string eventName, string value)
		{
			Debug.Log("tenjin: event " + eventName + " = " + value);
		}

		public void OnProcessPurchase(Product product, float purchaseCost)
		{
			Debug.Log("tenjin: purchase " + product.definition.id + " " + purchaseCost);
		}
	}
}
