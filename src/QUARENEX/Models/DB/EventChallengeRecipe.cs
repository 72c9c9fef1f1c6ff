/*
 * Maps the event_challenge_recipe table, which holds challenge recipe slots per event quest with
 * an auto-incremented id.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// It mirrors ChefChallengeRecipe but is grouped by EventQuestId instead of diner level and has
    /// no ReferenceId or CutsceneOrder; quest id and slot are indexed separately, not as a unique
    /// pair.
    /// </summary>
    [Table("event_challenge_recipe")]
    public class EventChallengeRecipe : IDataAccessObject
    {
        /// <summary>
        /// 挑戰食譜編號
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("event_challenge_recipe_id")]
        public int EventChallengeRecipeId { get; set; }

        /// <summary>
        /// 副本編號
        /// </summary>
        [Indexed, Column("event_quest_id")]
        public int EventQuestId { get; set; }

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
        /// 評金玫瑰獎章編號
        /// </summary>
        [Column("rating")]
        public int Rating { get; set; }
    }
}
