/*
 * The two tag kind strings, Region and Ingredient, for Tag.TagType.
 */
namespace QUARENEX.Business
{
	public class TagType
	{
        public const string Region = "Region";
        public const string Ingredient = "Ingredient";
    }
}
