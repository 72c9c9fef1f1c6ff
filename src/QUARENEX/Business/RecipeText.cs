/*
 * One text row for a recipe, keyed by RecipeId and a RecipeTextType string such as Name, with
 * seven Text-suffixed string columns that each hold a version of the text.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class RecipeText
	{
		public RecipeText()
		{
		}
		public int RecipeTextId { get; set; }
		public int RecipeId { get; set; }
		public string RecipeTextType { get; set; }
		public string TextEN { get; set; }
		public string TextZHTW { get; set; }
		public string TextZHCN { get; set; }
		public string TextJP { get; set; }
		public string TextKR { get; set; }
		public string TextFR { get; set; }
		public string TextTH { get; set; }
	}
}
