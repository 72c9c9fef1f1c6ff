/*
 * Reads all TagGroupConfig rows and copies each group key and its three tag ids into a business
 * TagGroupConfig.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of TagGroupConfig.
	/// </summary>
	public static class TagGroupConfigDao
	{
		/// <summary>
		/// The three tag ids stay separate properties, each holding whatever the row stores.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.TagGroupConfig, QUARENEX.Business.TagGroupConfig> Map = (record) =>
		{
			return new QUARENEX.Business.TagGroupConfig()
			{
				TagGroup = record.TagGroup,
				TagId1 = record.TagId1,
				TagId2 = record.TagId2,
				TagId3 = record.TagId3,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.TagGroupConfig> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.TagGroupConfig>().ToList().Select(Map);
		}
	}
}
