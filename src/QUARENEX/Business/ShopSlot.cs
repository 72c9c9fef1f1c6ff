/*
 * Gives the diner level at which a numbered shop slot unlocks.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class ShopSlot
	{
		public ShopSlot()
		{
		}
		public int ShopSlotId { get; set; }
		public int Slot { get; set; }
		public int UnlockDinerLevel { get; set; }
	}
}
