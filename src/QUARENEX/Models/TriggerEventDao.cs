/*
 * Reads every TriggerEvent row and returns business TriggerEvent objects with their diner-level
 * range, event type, npc, input type and amount, and reward trigger count.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of TriggerEvent.
	/// </summary>
	public static class TriggerEventDao
	{
		/// <summary>
		/// StartDinerLevel and EndDinerLevel are copied as stored; no range check or filtering by
		/// level happens here.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.TriggerEvent, QUARENEX.Business.TriggerEvent> Map = (record) =>
		{
			return new QUARENEX.Business.TriggerEvent()
			{
				TriggerEventId = record.TriggerEventId,
				StartDinerLevel = record.StartDinerLevel,
				EndDinerLevel = record.EndDinerLevel,
				TriggerEventType = record.TriggerEventType,
				NpcId = record.NpcId,
				InputType = record.InputType,
				InputAmount = record.InputAmount,
				RewardTriggerCount = record.RewardTriggerCount,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.TriggerEvent> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.TriggerEvent>().ToList().Select(Map);
		}
	}
}
