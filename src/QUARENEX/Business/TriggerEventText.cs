/*
 * Text row for a trigger event, keyed by the event id and a TriggerEventTextType string, with
 * seven Text-suffixed string columns.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventText
	{
		public TriggerEventText()
		{
		}
		public int TriggerEventTextId { get; set; }
		public int TriggerEventId { get; set; }
		public string TriggerEventTextType { get; set; }
		public string TextEN { get; set; }
		public string TextZHTW { get; set; }
		public string TextZHCN { get; set; }
		public string TextJP { get; set; }
		public string TextKR { get; set; }
		public string TextFR { get; set; }
		public string TextTH { get; set; }
	}
}
