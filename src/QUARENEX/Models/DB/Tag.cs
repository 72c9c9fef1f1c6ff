/*
 * Maps a tag row: a caller-supplied tag id with a tag type string and an icon name.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("tag")]
	public class Tag : IDataAccessObject  {
        [PrimaryKey, Column("tag_id")]
        public int TagId { get; set; }
        [Column("tag_type")]
        public string TagType { get; set; }
        [Column("icon")]
        public string Icon { get; set; }
    }
}
