// Stand-in for the AppsFlyer SDK wrapper: logs what would be sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace QUARENEX.Services
{
	public class AppsFlyerService
	{
		public class TrackIapEventParams
		{
			public Product Product;
			public string Currency;
			public string Quantity;
			public string Revenue;
			public string Sku;
		}

		public void Init()
		{
			Debug.Log("appsflyer: init");
		}

		public void TrackEvent(string eventName, Dictionary<string, string> values)
		{
			Debug.Log("appsflyer: event " + eventName + " {" + string.Join(", ", values.Select(x => x.Key + "=" + x.Value)) + "}");
		}

		public void ValidateIap(TrackIapEventParams param)
		{
			Debug.Log("appsflyer: validate purchase " + param.Sku + " " + param.Revenue + " " + param.Currency + " x" + param.Quantity);
		}
	}
}
