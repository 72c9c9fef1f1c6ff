/*
 * Reads every ShopSlot row and returns business ShopSlot objects with the slot id, slot and unlock
 * diner level copied over.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ShopSlot.
	/// </summary>
	public static class ShopSlotDao
	{
		private static System.Func<QUARENEX.Models.DB.ShopSlot, QUARENEX.Business.ShopSlot> Map = (record) =>
		{
			return new QUARENEX.Business.ShopSlot()
			{
				ShopSlotId = record.ShopSlotId,
				Slot = record.Slot,
				UnlockDinerLevel = record.UnlockDinerLevel,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.ShopSlot> GetAll()
		{
			// Objects are created per enumeration, so iterating the held result twice gives
			// distinct instances.
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ShopSlot>().ToList().Select(Map);
		}
	}
}
