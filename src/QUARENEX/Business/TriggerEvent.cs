/*
 * A trigger event bound to a diner level range, a TriggerEventType string and an NPC id, with an
 * input type and amount and a reward trigger count.
 */
using UnityEngine;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEvent
	{
		public TriggerEvent()
		{
		}
		public int TriggerEventId { get; set; }
		public int StartDinerLevel { get; set; }
		public int EndDinerLevel { get; set; }
		public string TriggerEventType { get; set; }
		public int NpcId { get; set; }
		public string InputType { get; set; }
		public int InputAmount { get; set; }
		public int RewardTriggerCount { get; set; }
	}
}
