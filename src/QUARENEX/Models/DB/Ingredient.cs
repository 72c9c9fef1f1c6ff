using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Row type for ingredients. The key comes from the data.
    /// </summary>
    [Table("ingredient")]
    public class Ingredient : IDataAccessObject
    {
        /// <summary>
        /// 食材編號
        /// </summary>
        [PrimaryKey, Column("ingredient_id")]
        public int IngredientId { get; set; }

        /// <summary>
        /// 解鎖餐廳等級
        /// </summary>
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [Column("sort_order")]
        public int SortOrder { get; set; }

        /// <summary>
        /// 食材類型
        /// </summary>
        [Column("ingredient_type")]
        public string IngredientType { get; set; }

        /// <summary>
        /// 稀有度
        /// </summary>
        [Column("rarity")]
        public int Rarity { get; set; }

        /// <summary>
        /// icon
        /// </summary>
        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// 需要透過菜譜獲得
        /// </summary>
        [Column("require_discover_pattern")]
        public bool RequireDiscoverPattern { get; set; }

        /// <summary>
        /// 切割模型
        /// </summary>
        [Column("pattern")]
        public string Pattern { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        [Column("pattern_height")]
        public int PatternHeight { get; set; }

        /// <summary>
        /// 長度
        /// </summary>
        [Column("pattern_width")]
        public int PatternWidth { get; set; }

        /// <summary>
        /// 抽扭蛋獲得的VF
        /// </summary>
        [Column("gacha_fv_gain")]
        public int GachaFVGain { get; set; }

        /// <summary>
        /// 初始數量
        /// </summary>
        [Column("init_quantity")]
        public int InitQuantity { get; set; }

        /// <summary>
        /// 活動編號
        /// </summary>
        [Column("event_id")]
        public int EventId { get; set; }
    }
}
