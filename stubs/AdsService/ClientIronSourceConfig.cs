// Stand-in for the rewarded-video ads SDK wrapper: its settings.
using System.Collections.Generic;

namespace Melsatra.AdsService
{
	public class ClientIronSourceConfig
	{
		public string UserId;
		public string AppVersion;
		public string IronSourceAppKey;
		public Dictionary<string, string> ZoneIdDictionary = new Dictionary<string, string>();
	}
}
