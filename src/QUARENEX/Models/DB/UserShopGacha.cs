/*
 * Maps rows of the user_shop_gacha table, one per caller-supplied shop gacha id, holding an energy
 * value and the time remaining until its refresh.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("user_shop_gacha")]
	public class UserShopGacha : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey]
		[Column("shop_gacha_id")]
		public int ShopGachaId { get; set; }

		[Column("energy")]
		public int Energy { get; set; }

		[Column("energy_refresh_remain_time")]
		public int EnergyRefreshRemainTime { get; set; }
	}
}
