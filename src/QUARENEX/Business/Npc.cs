namespace QUARENEX.Business
{
	/// <summary>
	/// The diner level at which an NPC comes to the diner.
	/// </summary>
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
