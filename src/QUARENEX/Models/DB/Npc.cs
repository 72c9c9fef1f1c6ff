/*
 * Maps an npc row that pairs a caller-supplied npc id with the diner level stored for unlocking
 * it.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("npc")]
	public class Npc : IDataAccessObject  {
        [PrimaryKey, Column("npc_id")]
        public int NpcId { get; set; }
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
    }
}
