/*
 * Gives three tag id slots for a tag group number; Recipe.TagGroup is an int of the same kind.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TagGroupConfig
	{
		public TagGroupConfig()
		{
		}
		public int TagGroup { get; set; }
		public int TagId1 { get; set; }
		public int TagId2 { get; set; }
		public int TagId3 { get; set; }
	}
}
