/*
 * A tag row: an id, a TagType string and an icon.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class Tag
	{
		public Tag()
		{
		}
		public int TagId { get; set; }
		public string TagType { get; set; }
		public string Icon { get; set; }
	}
}
