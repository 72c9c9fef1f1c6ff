/*
 * Maps rows of the tutorial_text table: localized lines grouped by TutorialName, each with an
 * NpcId and one column per language.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("tutorial_text")]
	public class TutorialText : Melsatra.Data.IDataAccessObject
	{
		[PrimaryKey, AutoIncrement]
		[Column("tutorial_text_id")]
		public int TutorialTextId { get; set; }
		
		/// <summary>
		/// This index is not unique, so several rows can share one tutorial name, and this mapping
		/// does not fix the order those rows come back in.
		/// </summary>
		[Indexed, Column("tutorial_name")]
		public string TutorialName { get; set; }
		
		[Column("npc_id")]
		public int NpcId { get; set; }
		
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
