using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Row type for event quests, indexed by festival type and seat for lookups.
    /// </summary>
    [Table("event_quest")]
    public class EventQuest : IDataAccessObject
    {
        /// <summary>
        /// 副本編號
        /// </summary>
        [PrimaryKey, Column("event_quest_id")]
        public int EventQuestId { get; set; }

        /// <summary>
        /// 面板序
        /// </summary>
        [Indexed, Column("festival_type")]
        public int FestivalType { get; set; }

        /// <summary>
        /// 餐位編號
        /// </summary>
        [Indexed, Column("seat")]
        public int Seat { get; set; }

        /// <summary>
        /// 難度
        /// </summary>
        [Column("difficulty")]
        public int Difficulty { get; set; }

        /// <summary>
        /// 解鎖餐廳等級
        /// </summary>
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        /// <summary>
        /// 權重
        /// </summary>
        [Column("weight")]
        public float Weight { get; set; }

        /// <summary>
        /// 獲得活動點數
        /// </summary>
        [Column("earn_event_point")]
        public int EarnEventPoint { get; set; }

        /// <summary>
        /// 獲得金幣數
        /// </summary>
        [Column("earn_coin")]
        public int EarnCoin { get; set; }
    }
}
