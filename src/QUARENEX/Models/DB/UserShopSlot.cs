/*
 * Maps rows of the user_shop_slot table, holding a slot's unlock state, shop buy config, purchase
 * flag and float price modifier.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_shop_slot")]
	public class UserShopSlot : Melsatra.Data.IDataAccessObject
	{
		/// <summary>
		/// This key is auto-numbered while Slot is only an indexed column, so several rows can
		/// share one slot number.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		[Column("user_shop_slot_id")]
		public int UserShopSlotId { get; set; }

		[Indexed, Column("slot")]
		public int Slot { get; set; }

		[Column("is_unlocked")]
		public bool IsUnlocked { get; set; }

		[Column("shop_buy_config_id")]
		public int ShopBuyConfigId { get; set; }

		[Column("purchased")]
		public bool Purchased { get; set; }

		[Column("price_modifier")]
		public float PriceModifier { get; set; }

	}
}
