/*
 * Maps the chef_challenge_recipe table for the SQLite library, one row per challenge recipe keyed
 * by an auto-incremented id.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Diner level and slot carry separate single-column indexes, so lookups by either column are
    /// indexed; nothing here makes the pair unique, and ReferenceId is a plain integer with no
    /// declared foreign key. When a row is inserted, the database assigns ChefChallengeRecipeId.
    /// </summary>
    [Table("chef_challenge_recipe")]
    public class ChefChallengeRecipe : IDataAccessObject
    {
        /// <summary>
        /// 挑戰食譜編號
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("chef_challenge_recipe_id")]
        public int ChefChallengeRecipeId { get; set; }

        /// <summary>
        /// 餐廳等級
        /// </summary>
        [Indexed, Column("diner_level")]
        public int DinerLevel { get; set; }

        /// <summary>
        /// 食譜欄位
        /// </summary>
        [Indexed, Column("slot")]
        public int Slot { get; set; }

        /// <summary>
        /// 挑戰類型
        /// </summary>
        [Column("chef_challenge_type")]
        public string ChefChallengeType { get; set; }

        /// <summary>
        /// 廚具工具類型
        /// </summary>
        [Column("tool_type")]
        public string ToolType { get; set; }

        /// <summary>
        /// 魔法盒編號/發明編號
        /// </summary>
        [Column("reference_id")]
        public int ReferenceId { get; set; }

        /// <summary>
        /// 評金玫瑰獎章編號
        /// </summary>
        [Column("rating")]
        public int Rating { get; set; }

        /// <summary>
        /// 展示影片順序
        /// </summary>
        [Column("cutscene_order")]
        public int CutsceneOrder { get; set; }
    }
}
