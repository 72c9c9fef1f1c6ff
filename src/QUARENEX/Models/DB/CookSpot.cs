/*
 * Describes the cook_spot table, one row per spot with its unlock requirements.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    [Table("cook_spot")]
    public class CookSpot : IDataAccessObject
    {
        /// <summary>
        /// Spot is the primary key without auto-increment, so spot numbers come from the stored
        /// data and must be unique.
        /// </summary>
        [PrimaryKey, Column("spot")]
        public int Spot { get; set; }

        /// <summary>
        /// 解鎖餐廳等級
        /// </summary>
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        /// <summary>
        /// 解鎖條件資料表
        /// </summary>
        [Column("unlock_type")] 
        public string UnlockType { get; set; }

        /// <summary>
        /// 解鎖條件需要數量
        /// </summary>
        [Column("unlock_require_amount")]
        public int UnlockRequireAmount { get; set; }
    }
}
