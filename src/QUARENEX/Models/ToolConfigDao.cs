/*
 * Loads the ToolConfig table and maps each row to a business ToolConfig with its tool type,
 * ingredient rarity and dish count.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ToolConfig.
	/// </summary>
	public static class ToolConfigDao
	{
		private static System.Func<QUARENEX.Models.DB.ToolConfig, QUARENEX.Business.ToolConfig> Map = (record) =>
		{
			return new QUARENEX.Business.ToolConfig()
			{
				ToolConfigId = record.ToolConfigId,
				ToolType = record.ToolType,
				IngredientRarity = record.IngredientRarity,
				DishCount = record.DishCount,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.ToolConfig> GetAll()
		{
			// Rows are fetched once per call; each enumeration of the returned sequence builds new
			// ToolConfig objects.
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ToolConfig>().ToList().Select(Map);
		}
	}
}
