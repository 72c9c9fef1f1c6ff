using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Row type for the customization table. The key is set by the data, not generated.
    /// </summary>
    [Table("customization")]
    public class Customization : IDataAccessObject
    {
        /// <summary>
        /// 客化化編號
        /// </summary>
        [PrimaryKey, Column("customization_id")]
        public int CustomizationId { get; set; }

        /// <summary>
        /// 出現順序
        /// </summary>
        [Indexed, Column("order")]
        public int Order { get; set; }

        /// <summary>
        /// 客製化類型
        /// </summary>
        [Column("customization_type")]
        public string CustomizationType { get; set; }
        
        /// <summary>
        /// 主題
        /// </summary>
        [Column("theme")]
        public string Theme { get; set; }
        
        /// <summary>
        /// 圖示
        /// </summary>
        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// 開始就自動開啟客製化
        /// </summary>
        [Column("default")]
        public bool Default { get; set; }

        /// <summary>
        /// 客化物件
        /// </summary>
        [Column("location")]
        public string Location { get; set; }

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
        /// 解鎖條件編號
        /// </summary>
        [Column("unlock_reference_id")]
        public int UnlockReferenceId { get; set; }


        /// <summary>
        /// 解鎖幣數量
        /// </summary>
        [Column("unlock_currency_amount")]
        public int UnlockCurrencyAmount { get; set; }

        /// <summary>
        /// 加成類型
        /// </summary>
        [Column("bonus_type")]
        public string BonusType { get; set; }

        /// <summary>
        /// 加成類型編號
        /// </summary>
        [Column("bonus_reference_id")]
        public int BonusReferenceId { get; set; }

        /// <summary>
        /// 加成數量
        /// </summary>
        [Column("bonus_amount")]
        public float BonusAmount { get; set; }

        /// <summary>
        /// 寵物等待時間
        /// </summary>
        [Column("pet_wait_time")]
        public int PetWaitTime { get; set; }

        /// <summary>
        /// 客戶化時，等同於更新成就
        /// </summary>
        [Column("update_achievement")]
        public bool UpdateAchievement { get; set; }
    }
}
