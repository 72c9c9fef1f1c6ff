/*
 * Maps the diner_level table, holding per-level settings for rewards, gacha energy and chef
 * challenge NPCs.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Level is the primary key, so each diner level has at most one row; the NPC columns hold
    /// plain integer ids with no declared link to another table.
    /// </summary>
    [Table("diner_level")]
    public class DinerLevel : IDataAccessObject
    {
        /// <summary>
        /// 餐廳等級
        /// </summary>
        [PrimaryKey, Column("level")]
        public int Level { get; set; }

        /// <summary>
        /// 獎勵群組
        /// </summary>
        [Column("reward_group")]
        public int RewardGroup { get; set; }

        /// <summary>
        /// 扭蛋需要多少能量
        /// </summary>
        [Column("normal_gacha_energy")]
        public int NormalGachaEnergy { get; set; }

        /// <summary>
        /// 料理挑戰對話NPC
        /// </summary>
        [Column("chef_challenge_bubble_npc_id")]
        public int ChefChallengeBubbleNpcId { get; set; }

        /// <summary>
        /// 料理挑戰NPC
        /// </summary>
        [Column("chef_challenge_npc_id")]
        public int ChefChallengeNpcId { get; set; }
    }
}
