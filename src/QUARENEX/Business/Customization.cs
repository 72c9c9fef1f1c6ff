/*
 * Carries one customization row as settable properties with a parameterless constructor, the shape
 * a row mapper or serializer can fill. The class has no logic of its own, so any rule about these
 * values lives in the code that reads them.
 */
namespace QUARENEX.Business
{
	/// <summary>
	/// Customization definition row: where it goes, how it unlocks and the bonus it gives.
	/// </summary>
	[System.Serializable]
	public class Customization
	{
		public Customization()
		{
		}
		public int CustomizationId { get; set; }
		public int Order { get; set; }
		public string CustomizationType { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool Default { get; set; }
		public string Location { get; set; }
		public int UnlockDinerLevel { get; set; }
		public string UnlockType { get; set; }
		public int UnlockReferenceId { get; set; }
		public int UnlockCurrencyAmount { get; set; }
		public string BonusType { get; set; }
		public int BonusReferenceId { get; set; }
		/// <summary>
		/// A float, unlike the int amounts here, so a bonus can be a fraction.
		/// </summary>
		public float BonusAmount { get; set; }
		public int PetWaitTime { get; set; }
		public bool UpdateAchievement { get; set; }
	}
}
