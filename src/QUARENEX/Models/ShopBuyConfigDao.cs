/*
 * Loads every ShopBuyConfig row and maps it into a business ShopBuyConfig, copying slot,
 * diner-level range, ingredient, quantity, unlock terms, weight and event id unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ShopBuyConfig.
	/// </summary>
	public static class ShopBuyConfigDao
	{
		/// <summary>
		/// No filtering by level or event happens here; every row is mapped, and callers must
		/// select by these fields themselves.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.ShopBuyConfig, QUARENEX.Business.ShopBuyConfig> Map = (record) =>
		{
			return new QUARENEX.Business.ShopBuyConfig()
			{
				ShopBuyConfigId = record.ShopBuyConfigId,
				Slot = record.Slot,
				StartDinerLevel = record.StartDinerLevel,
				EndDinerLevel = record.EndDinerLevel,
				IngredientId = record.IngredientId,
				Quantity = record.Quantity,
				UnlockType = record.UnlockType,
				UnlockRequireAmount = record.UnlockRequireAmount,
				Weight = record.Weight,
				EventId = record.EventId,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.ShopBuyConfig> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ShopBuyConfig>().ToList().Select(Map);
		}
	}
}
