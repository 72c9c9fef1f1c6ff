/*
 * Holds the single recipe text key, Name, a value for RecipeText.RecipeTextType.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class RecipeTextType
	{
		public const string Name = "Name";
	}
}
