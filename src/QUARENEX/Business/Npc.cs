namespace QUARENEX.Business
{
	[System.Serializable]
	public class Npc
	{
		public Npc()
		{
		}
		public int NpcId { get; set; }
		public int UnlockDinerLevel { get; set; }
	}
}
