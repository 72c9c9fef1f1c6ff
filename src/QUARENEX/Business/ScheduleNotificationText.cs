/*
 * Text row for a scheduled notification, keyed by a ScheduleNotificationType string, with seven
 * Text-suffixed string columns for versions of the same message.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ScheduleNotificationText
	{
		public ScheduleNotificationText()
		{
		}
		public int ScheduleNotificationTextId { get; set; }
		public string ScheduleNotificationType { get; set; }
		public string TextEN { get; set; }
		public string TextZHTW { get; set; }
		public string TextZHCN { get; set; }
		public string TextJP { get; set; }
		public string TextKR { get; set; }
		public string TextFR { get; set; }
		public string TextTH { get; set; }
	}
}
