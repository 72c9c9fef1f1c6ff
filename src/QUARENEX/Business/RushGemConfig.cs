/*
 * A row pairing a remaining time with a seconds-per-gem figure under a RushGemId.
 */
using SQLite;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class RushGemConfig
	{
		public RushGemConfig()
		{
		}
		public int RushGemId
		{
			get;
			set;
		}
		public int RemainTime { get; set; }
		public int SecondPerGem { get; set; }
	}
}
