/*
 * Reads the whole RecipeText table through the static data connection and converts each row into a
 * business RecipeText by plain property copying.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of RecipeText.
	/// </summary>
	public static class RecipeTextDao
	{
		private static System.Func<QUARENEX.Models.DB.RecipeText, QUARENEX.Business.RecipeText> Map = (record) =>
		{
			return new QUARENEX.Business.RecipeText()
			{
				RecipeTextId = record.RecipeTextId,
				RecipeId = record.RecipeId,
				RecipeTextType = record.RecipeTextType,
				TextEN = record.TextEN,
				TextZHTW = record.TextZHTW,
				TextZHCN = record.TextZHCN,
				TextJP = record.TextJP,
				TextKR = record.TextKR,
				TextFR = record.TextFR,
				TextTH = record.TextTH,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.RecipeText> GetAll()
		{
			// ToList runs the query when GetAll is called; Select then builds new business objects
			// each time the result is enumerated.
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.RecipeText>().ToList().Select(Map);
		}
	}
}
