/*
 * Maps one user_tool row per tool: an unlocked flag, a new flag and a level, keyed by tool_id.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
    [Table("user_tool")]
    public class UserTool : IDataAccessObject
    {
		public UserTool ()
		{
        }

        /// <summary>
        /// Not auto-incremented, so the caller must set this key before insert.
        /// </summary>
        [PrimaryKey, Column("tool_id")]
        public int ToolId { get; set; }

        [Column("is_unlocked")]
		public bool IsUnlocked { get; set; }

		[Column("level")]
		public int Level { get; set; }

        [Column("is_new")]
        public bool IsNew { get; set; }

    }
}
