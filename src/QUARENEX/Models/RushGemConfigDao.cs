/*
 * Loads the RushGemConfig table in full and copies each row's id, remaining time and seconds per
 * gem into a business RushGemConfig.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of RushGemConfig.
	/// </summary>
	public static class RushGemConfigDao
	{
		private static System.Func<QUARENEX.Models.DB.RushGemConfig, QUARENEX.Business.RushGemConfig> Map = (record) =>
		{
			return new QUARENEX.Business.RushGemConfig()
			{
				RushGemId = record.RushGemId,
				RemainTime = record.RemainTime,
				SecondPerGem = record.SecondPerGem,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.RushGemConfig> GetAll()
		{
			// The row list is fixed when GetAll is called; mapping to business objects happens
			// lazily on enumeration.
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.RushGemConfig>().ToList().Select(Map);
		}
	}
}
