/*
 * Maps the fb_invite_reward table, pairing an invite count with a reward group and a frame id.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// InviteCount is the primary key, so each count has at most one row.
    /// </summary>
    [Table("fb_invite_reward")]
    public class FBInviteReward : IDataAccessObject
    {
        /// <summary>
        /// 邀請人數
        /// </summary>
        [PrimaryKey, Column("invite_count")]
        public int InviteCount { get; set; }

        /// <summary>
        /// 獎勵群組
        /// </summary>
        [Column("reward_group")]
        public int RewardGroup { get; set; }

        /// <summary>
        /// 特殊頭像框
        /// </summary>
        [Column("special_frame")]
        public int SpecialFrame { get; set; }
    }
}
