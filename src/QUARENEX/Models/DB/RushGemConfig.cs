/*
 * Maps rush_gem table rows under an id the database assigns on insert. Each row pairs a remaining
 * time with a seconds-per-gem value.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("rush_gem")]
	public class RushGemConfig : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("rush_gem_id")]
        public int RushGemId { get; set; }
        [Column("remain_time")]
        public int RemainTime { get; set; }
        [Column("second_per_gem")]
        public int SecondPerGem { get; set; }
    }
}
