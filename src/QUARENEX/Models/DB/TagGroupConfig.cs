/*
 * Maps a tag_group_config row, keyed by tag group number, to three tag id columns.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("tag_group_config")]
	public class TagGroupConfig : IDataAccessObject  {
        [PrimaryKey, Column("tag_group")]
        public int TagGroup { get; set; }
        /// <summary>
        /// Because the columns are fixed, a group holds at most three tags.
        /// </summary>
        [Column("tag_id_1")]
        public int TagId1 { get; set; }
        [Column("tag_id_2")]
        public int TagId2 { get; set; }
        [Column("tag_id_3")]
        public int TagId3 { get; set; }
    }
}
