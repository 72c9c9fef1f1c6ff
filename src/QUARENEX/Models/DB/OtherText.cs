/*
 * Maps an other_text row that holds one text in seven language columns. The row is located by a
 * type string and a reference id, and both are indexed.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("other_text")]
	public class OtherText : IDataAccessObject  {
        [PrimaryKey, AutoIncrement, Column("other_text_id")]
        public int OtherTextId { get; set; }
        [Indexed, Column("other_text_type")]
        public string OtherTextType { get; set; }
        /// <summary>
        /// ReferenceId carries no foreign key constraint, so the mapping does not tie it to any
        /// other table.
        /// </summary>
        [Indexed, Column("reference_id")]
        public int ReferenceId { get; set; }
        [Column("text_en")]
        public string TextEN { get; set; }
        [Column("text_zhtw")]
        public string TextZHTW { get; set; }
        [Column("text_zhcn")]
        public string TextZHCN { get; set; }
        [Column("text_jp")]
        public string TextJP { get; set; }
        [Column("text_kr")]
        public string TextKR { get; set; }
        [Column("text_fr")]
        public string TextFR { get; set; }
        [Column("text_th")]
        public string TextTH { get; set; }
    }
}
