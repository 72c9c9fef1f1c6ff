/*
 * Text row for a UI string, looked up by UITextName, with seven Text-suffixed string columns.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class UIText
	{
		public UIText()
		{
		}
		public int UITextId { get; set; }
		public string UITextName { get; set; }
		public string TextEN { get; set; }
		public string TextZHTW { get; set; }
		public string TextZHCN { get; set; }
		public string TextJP { get; set; }
		public string TextKR { get; set; }
		public string TextFR { get; set; }
		public string TextTH { get; set; }
	}
}
