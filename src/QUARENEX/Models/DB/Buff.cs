using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Row type for the buff table; each buff has a small icon and a larger one.
    /// </summary>
    [Table("buff")]
    public class Buff : IDataAccessObject
    {
        /// <summary>
        /// 效果ID
        /// </summary>
        [PrimaryKey, Column("buff_id")]
        public int BuffId { get; set; }

        /// <summary>
        /// 效果類型
        /// </summary>
        [Column("buff_type")]
        public string BuffType { get; set; }

        /// <summary>
        /// 圖示
        /// </summary>
        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// 圖示 (剖面圖)
        /// </summary>
        [Column("big_icon")]
        public string BigIcon { get; set; }
    }
}
