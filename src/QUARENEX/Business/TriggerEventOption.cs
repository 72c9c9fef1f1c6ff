/*
 * One answer option of a trigger event: a float weight, an OptionType string, and an output type
 * with reference id, rating, float amount and icon.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventOption
	{
		public TriggerEventOption()
		{
		}
		public int TriggerEventOptionId { get; set; }
		public int TriggerEventId { get; set; }
		public float Weight { get; set; }
		public string OptionType { get; set; }
		public string OutputType { get; set; }
		public int OutputReferenceId { get; set; }
		public int OutputRating { get; set; }
		public float OutputAmount { get; set; }
		public string Icon { get; set; }
	}
}
