/*
 * Maps a store_product row: icon, store type, consumable and per-device show flags, order, reward
 * group, durations, purchase type and float cost, sku, bundle value sku and discount text.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("store_product")]
	public class StoreProduct : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("store_product_id")]
        public int StoreProductId { get; set; }
        [Column("icon")]
        public string Icon { get; set; }
        [Column("store_type")]
        public string StoreType { get; set; }
        [Column("is_consumable")]
        public bool IsConsumable { get; set; }
        /// <summary>
        /// IPadShow and IPhoneShow are separate bools, and the library stores each one as an
        /// integer.
        /// </summary>
        [Column("ipad_show")]
        public bool IPadShow { get; set; }
        [Column("iphone_show")]
        public bool IPhoneShow { get; set; }
        [Column("order")]
        public int Order { get; set; }
        /// <summary>
        /// RewardGroup has the same column name as the indexed, non-unique reward_group column of
        /// reward, where one value can appear on several rows. No foreign key is declared.
        /// </summary>
        [Column("reward_group")]
        public int RewardGroup { get; set; }
        [Column("product_duration")]
        public int ProductDuration { get; set; }
        [Column("purchase_type")]
        public string PurchaseType { get; set; }
        [Column("purchase_cost")]
        public float PurchaseCost { get; set; }
        [Column("sku")]
        public string Sku { get; set; }
        [Column("bundle_duration")]
        public int BundleDuration { get; set; }
        [Column("bundle_value_sku")]
        public string BundleValueSku { get; set; }
        [Column("discount_text")]
        public string DiscountText { get; set; }
    }
}
