namespace QUARENEX.Business
{
	/// <summary>
	/// Localized text looked up by OtherTextType and ReferenceId, one column per language.
	/// </summary>
	[System.Serializable]
	public class OtherText
	{
		public OtherText()
		{
		}
		public int OtherTextId { get; set; }
		public string OtherTextType { get; set; }
		public int ReferenceId { get; set; }
		public string TextEN { get; set; }
		public string TextZHTW { get; set; }
		public string TextZHCN { get; set; }
		public string TextJP { get; set; }
		public string TextKR { get; set; }
		public string TextFR { get; set; }
		public string TextTH { get; set; }
	}
}
