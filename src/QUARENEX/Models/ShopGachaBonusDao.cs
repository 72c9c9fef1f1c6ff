/*
 * Reads the ShopGachaBonus table and copies each row into a business ShopGachaBonus, including its
 * gacha link, diner-level range, two currency type and amount pairs, bonus coin values and weight.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ShopGachaBonus.
	/// </summary>
	public static class ShopGachaBonusDao
	{
		/// <summary>
		/// Values pass through as stored; the numbered currency pairs stay separate properties
		/// rather than being gathered into a list.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.ShopGachaBonus, QUARENEX.Business.ShopGachaBonus> Map = (record) =>
		{
			return new QUARENEX.Business.ShopGachaBonus()
			{
				ShopGachaBonusId = record.ShopGachaBonusId,
				ShopGachaId = record.ShopGachaId,
				StartDinerLevel = record.StartDinerLevel,
				EndDinerLevel = record.EndDinerLevel,
				CurrencyType1 = record.CurrencyType1,
				CurrencyAmount1 = record.CurrencyAmount1,
				CurrencyType2 = record.CurrencyType2,
				CurrencyAmount2 = record.CurrencyAmount2,
				BonusCoinCount = record.BonusCoinCount,
				BonusCoinAmount = record.BonusCoinAmount,
				Weight = record.Weight,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.ShopGachaBonus> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ShopGachaBonus>().ToList().Select(Map);
		}
	}
}
