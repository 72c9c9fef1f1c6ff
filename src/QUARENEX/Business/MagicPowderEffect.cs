namespace QUARENEX.Business
{
	/// <summary>
	/// A magic powder effect with its amount, picked by Weight.
	/// </summary>
	[System.Serializable]
	public class MagicPowderEffect
	{
		public MagicPowderEffect()
		{
		}
		public int MagicPowderEffectId { get; set; }
		public string EffectType { get; set; }
		public float Amount { get; set; }
		public string Icon { get; set; }
		public float Weight { get; set; }
	}
}
