/*
 * Maps a rating number to the FV it requires and a float serve coin multiplier.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class RecipeRating
	{
		public RecipeRating()
		{
		}
		public int RecipeRatingId { get; set; }
		public int Rating { get; set; }
		public int RequireFV { get; set; }
		public float ServeCoinMultiplier { get; set; }
	}
}
