/*
 * Loads every ShopGachaConfig row and builds a business ShopGachaConfig from it, carrying the
 * gacha id, diner-level range, two numbered sets of ingredient type, rarity and quantity, and a
 * weight.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ShopGachaConfig.
	/// </summary>
	public static class ShopGachaConfigDao
	{
		private static System.Func<QUARENEX.Models.DB.ShopGachaConfig, QUARENEX.Business.ShopGachaConfig> Map = (record) =>
		{
			return new QUARENEX.Business.ShopGachaConfig()
			{
				ShopGachaConfigId = record.ShopGachaConfigId,
				ShopGachaId = record.ShopGachaId,
				StartDinerLevel = record.StartDinerLevel,
				EndDinerLevel = record.EndDinerLevel,
				IngredientType1 = record.IngredientType1,
				IngredientRarity1 = record.IngredientRarity1,
				IngredientQuantity1 = record.IngredientQuantity1,
				IngredientType2 = record.IngredientType2,
				IngredientRarity2 = record.IngredientRarity2,
				IngredientQuantity2 = record.IngredientQuantity2,
				Weight = record.Weight,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.ShopGachaConfig> GetAll()
		{
			// ToList pulls all rows before mapping, so enumerating the returned sequence does not
			// read the connection again; each enumeration still makes fresh business objects.
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ShopGachaConfig>().ToList().Select(Map);
		}
	}
}
