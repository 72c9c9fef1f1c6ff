/*
 * Maps a magic_powder_effect row: an effect type string with a float amount, an icon name and a
 * float weight.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("magic_powder_effect")]
	public class MagicPowderEffect : IDataAccessObject  {
        /// <summary>
        /// AutoIncrement lets SQLite assign this key when a row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("magic_powder_effect_id")]
        public int MagicPowderEffectId { get; set; }
        [Column("effect_type")]
        public string EffectType { get; set; }
        [Column("amount")]
        public float Amount { get; set; }
        [Column("icon")]
        public string Icon { get; set; }
        [Column("weight")]
        public float Weight { get; set; }
    }
}
