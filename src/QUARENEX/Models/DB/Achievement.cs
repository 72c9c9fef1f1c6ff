using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Row type for the achievement table. Column names must match the database exactly, since
    /// SQLite4Unity3d maps by them.
    /// </summary>
    [Table("achievement")]
    public class Achievement : IDataAccessObject
    {
        /// <summary>
        /// 成就ID
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("achievement_id")]
        public int AchievementId { get; set; }

        /// <summary>
        /// 排序順序
        /// </summary>
        [Column("order")]
        public int Order { get; set; }

        /// <summary>
        /// 挑戰類型
        /// </summary>
        [Column("achievement_type")]
        public string AchievementType { get; set; }

        /// <summary>
        /// 挑戰類型層數
        /// </summary>
        [Column("level")]
        public int Level { get; set; }

        /// <summary>
        /// 挑戰目標
        /// </summary>
        [Column("amount")]
        public int Amount { get; set; }

        /// <summary>
        /// IOS ACHIEVEMENT ID
        /// </summary>
        [Column("ios_achievement_id")]
        public string IOSAchievementId { get; set; }

        /// <summary>
        /// 安卓平台 ACHIEVEMENT ID
        /// </summary>
        [Column("google_play_achievement_id")]
        public string GooglePlayAchievementId { get; set; }

        /// <summary>
        /// 獎勵幣種類型
        /// </summary>
        [Column("reward_currency_type")]
        public string RewardCurrencyType { get; set; }

        /// <summary>
        /// 獎勵獲得幣種數量
        /// </summary>
        [Column("reward_currency_amount")]
        public int RewardCurrencyAmount { get; set; }

        /// <summary>
        /// 成就icon
        /// </summary>
        [Column("icon")]
        public string Icon { get; set; }
    }
}
