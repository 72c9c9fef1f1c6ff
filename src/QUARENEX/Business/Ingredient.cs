/*
 * Plain serializable data row: settable properties only, no logic; any value not loaded stays at
 * its default.
 */
namespace QUARENEX.Business
{
	/// <summary>
	/// Ingredient definition row: its type, rarity, gacha pattern and starting quantity.
	/// </summary>
	[System.Serializable]
	public class Ingredient
	{
		public Ingredient()
		{
		}
		public int IngredientId { get; set; }
		public int UnlockDinerLevel { get; set; }
		public int SortOrder { get; set; }
		/// <summary>
		/// FBInviteRewardElementView adds "Text" to this to form the UI text key of the
		/// ingredient's name.
		/// </summary>
		public string IngredientType { get; set; }
		public int Rarity { get; set; }
		/// <summary>
		/// FBInviteRewardElementView looks this up as a sprite name in ViewManager.UIAtlas.
		/// </summary>
		public string Icon { get; set; }
		public bool RequireDiscoverPattern { get; set; }
		public string Pattern { get; set; }
		public int PatternHeight { get; set; }
		public int PatternWidth { get; set; }
		public int GachaFVGain { get; set; }
		public int InitQuantity { get; set; }
		public int EventId { get; set; }
	}
}
