/*
 * Maps rows of the ui_text table, each holding one UI string under an indexed name, with a column
 * per language.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("ui_text")]
	public class UIText : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("ui_text_id")]
		public int UITextId { get; set; }
		
		/// <summary>
		/// This index is not unique, so two rows can carry the same name and a lookup by name can
		/// return more than one row.
		/// </summary>
		[Indexed, Column("ui_text_name")]
		public string UITextName { get; set; }
		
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
