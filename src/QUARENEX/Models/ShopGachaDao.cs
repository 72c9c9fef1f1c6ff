/*
 * Fetches all ShopGacha rows and converts each into a business ShopGacha carrying step, retry cost
 * and retry step, refill time and gem values, event fields and tool unlock type.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ShopGacha.
	/// </summary>
	public static class ShopGachaDao
	{
		/// <summary>
		/// Each property is taken from the same-named column; the types must match or convert
		/// implicitly for this to compile.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.ShopGacha, QUARENEX.Business.ShopGacha> Map = (record) =>
		{
			return new QUARENEX.Business.ShopGacha()
			{
				ShopGachaId = record.ShopGachaId,
				Step = record.Step,
				RetryCurrencyType = record.RetryCurrencyType,
				RetryCurrencyAmount = record.RetryCurrencyAmount,
				RetryStep = record.RetryStep,
				RefillEnergyTime = record.RefillEnergyTime,
				RefillGem = record.RefillGem,
				EventId = record.EventId,
				EventGachaEnergy = record.EventGachaEnergy,
				UnlockByToolType = record.UnlockByToolType,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.ShopGacha> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ShopGacha>().ToList().Select(Map);
		}
	}
}
