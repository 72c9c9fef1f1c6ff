using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Row type for the booster table. The key is not auto-incremented, so ids come from the data
    /// itself.
    /// </summary>
    [Table("booster")]
    public class Booster : IDataAccessObject
    {
        /// <summary>
        /// 獎章ID
        /// </summary>
        [PrimaryKey, Column("booster_id")]
        public int BoosterId { get; set; }

        /// <summary>
        /// 解鎖餐廳等級
        /// </summary>
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        /// <summary>
        /// 圖示
        /// </summary>
        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// 排序順序
        /// </summary>
        [Column("order")]
        public int Order { get; set; }

        /// <summary>
        /// 獎章獎勵群組
        /// </summary>
        [Column("reward_group")]
        public int RewardGroup { get; set; }

        /// <summary>
        /// 購金幣種類型
        /// </summary>
        [Column("buy_currency_type")]
        public string BuyCurrencyType { get; set; }

        /// <summary>
        /// 購買幣種數量
        /// </summary>
        [Column("buy_currency_amount")]
        public int BuyCurrencyAmount { get; set; }
    }
}
