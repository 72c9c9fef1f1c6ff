namespace QUARENEX.Business
{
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
