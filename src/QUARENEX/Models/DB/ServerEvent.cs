/*
 * Maps a server_event row that links a caller-supplied event id to an int festival type.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("server_event")]
	public class ServerEvent : IDataAccessObject  {
        [PrimaryKey, Column("event_id")]
        public int EventId { get; set; }
        [Column("festival_type")]
        public int FestivalType { get; set; }
    }
}
