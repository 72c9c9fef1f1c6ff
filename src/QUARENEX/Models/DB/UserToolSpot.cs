/*
 * Maps a user_tool_spot row that pairs a tool type string with a tool id.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
    [Table("user_tool_spot")]
    public class UserToolSpot : IDataAccessObject
    {
		public UserToolSpot ()
		{
        }

        /// <summary>
        /// SQLite assigns this key on insert, and ToolType and ToolId carry no uniqueness
        /// constraint in this mapping.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("user_tool_spot_id")]
        public int UserToolSpotId { get; set; }

        [Column("tool_type")]
		public string ToolType { get; set; }

		[Column("tool_id")]
		public int ToolId { get; set; }
        
    }
}
