/*
 * Text row for one tutorial line, keyed by tutorial name and NPC id, with seven Text-suffixed
 * string columns.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TutorialText
	{
		public TutorialText()
		{
		}
		public int TutorialTextId { get; set; }
		public string TutorialName { get; set; }
		public int NpcId { get; set; }
		public string TextEN { get; set; }
		public string TextZHTW { get; set; }
		public string TextZHCN { get; set; }
		public string TextJP { get; set; }
		public string TextKR { get; set; }
		public string TextFR { get; set; }
		public string TextTH { get; set; }
	}
}
