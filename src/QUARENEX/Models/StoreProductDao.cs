/*
 * Reads the whole StoreProduct table through the static connection and turns each row into a
 * business StoreProduct, copying display, ordering, reward group, purchase, sku and bundle fields
 * one to one.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of StoreProduct.
	/// </summary>
	public static class StoreProductDao
	{
		/// <summary>
		/// No values are derived or validated: Order, PurchaseCost and the sku strings reach
		/// callers exactly as stored, and unassigned business properties keep their defaults.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.StoreProduct, QUARENEX.Business.StoreProduct> Map = (record) =>
		{
			return new QUARENEX.Business.StoreProduct()
			{
				StoreProductId = record.StoreProductId,
				Icon = record.Icon,
				StoreType = record.StoreType,
				IsConsumable = record.IsConsumable,
				IPadShow = record.IPadShow,
				IPhoneShow = record.IPhoneShow,
				Order = record.Order,
				RewardGroup = record.RewardGroup,
				PurchaseType = record.PurchaseType,
				PurchaseCost = record.PurchaseCost,
				Sku = record.Sku,
				BundleDuration = record.BundleDuration,
				BundleValueSku = record.BundleValueSku,
				DiscountText = record.DiscountText,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.StoreProduct> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.StoreProduct>().ToList().Select(Map);
		}
	}
}
