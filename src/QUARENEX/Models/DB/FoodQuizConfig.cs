/*
 * Maps the food_quiz_config table, describing a food quiz NPC, the diner level range in which it
 * appears, how many recipes each conversation shows and the rewards for partial and full matches.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// The level range is two separate columns with no constraint tying them, and no column besides
    /// the key is indexed; RewardCurrencyType is free text while both reward amounts are integers.
    /// </summary>
    [Table("food_quiz_config")]
    public class FoodQuizConfig : IDataAccessObject
    {
        /// <summary>
        /// 料理配方問答
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("food_quiz_config_id")]
        public int FoodQuizConfigId { get; set; }

        /// <summary>
        /// 料理配方問答NpcId
        /// </summary>
        [Column("npc_id")]
        public int NpcId { get; set; }

        /// <summary>
        /// 出現的起始等級
        /// </summary>
        [Column("start_diner_level")]
        public int StartDinerLevel { get; set; }

        /// <summary>
        /// 出現的結束等級
        /// </summary>
        [Column("end_diner_level")]
        public int EndDinerLevel { get; set; }

        /// <summary>
        /// 每次對話出現幾道食譜
        /// </summary>
        [Column("recipe_count")]
        public int RecipeCount { get; set; }

        /// <summary>
        /// 獎勵幣
        /// </summary>
        [Column("reward_currency_type")]
        public string RewardCurrencyType { get; set; }

        /// <summary>
        /// 要有對獎勵
        /// </summary>
        [Column("match_tag_reward")]
        public int MatchTagReward { get; set; }
        
        /// <summary>
        /// 要有完全獎勵
        /// </summary>
        [Column("bonus_reward")]
        public int BonusReward { get; set; }
    }
}
