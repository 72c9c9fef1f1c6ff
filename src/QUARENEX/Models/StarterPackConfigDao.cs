/*
 * Loads all StarterPackConfig rows and maps each to a business StarterPackConfig with its store
 * product id, the two follow-on config ids and its auto-popup flag.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of StarterPackConfig.
	/// </summary>
	public static class StarterPackConfigDao
	{
		/// <summary>
		/// The Yes and No next ids are copied as stored; nothing here checks that they name
		/// existing rows.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.StarterPackConfig, QUARENEX.Business.StarterPackConfig> Map = (record) =>
		{
			return new QUARENEX.Business.StarterPackConfig()
			{
				StarterPackConfigId = record.StarterPackConfigId,
				StoreProductId = record.StoreProductId,
				YesNextStarterPackConfigId = record.YesNextStarterPackConfigId,
				NoNextStarterPackConfigId = record.NoNextStarterPackConfigId,
				AutoPopup = record.AutoPopup,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.StarterPackConfig> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.StarterPackConfig>().ToList().Select(Map);
		}
	}
}
