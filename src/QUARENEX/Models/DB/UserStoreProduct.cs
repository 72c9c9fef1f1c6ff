/*
 * Maps rows of the user_store_product table, counting purchases per caller-supplied store product
 * id, with one row per product.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_store_product")]
	public class UserStoreProduct : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("store_product_id")]
		public int StoreProductId { get; set; }

		[Column("purchase_count")]
		public int PurchaseCount { get; set; }
	}
}
