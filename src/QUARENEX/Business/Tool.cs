/*
 * Describes one tool: its ToolType string, rarity, order, unlock diner level and unlock rule
 * (type, required amount, reference id), a gacha time, a ToolSkillType with a float amount, an
 * animator name, an icon and four SFX names for cook, rush, ready and collect.
 */
using SQLite;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class Tool
	{
		public Tool()
		{
		}
		public int ToolId { get; set; }
		public string ToolType { get; set; }
		public int Rarity { get; set; }
		public int Order { get; set; }
		public int UnlockDinerLevel { get; set; }
		public string UnlockType { get; set; }
		public int UnlockRequireAmount { get; set; }
		public int UnlockReferenceId { get; set; }
		public int GachaTime { get; set; }
		public string ToolSkillType { get; set; }
		public float ToolSkillAmount { get; set; }
		public string AnimatorName { get; set; }
		public string Icon { get; set; }
		public string SFXCook { get; set; }
		public string SFXRush { get; set; }
		public string SFXReady { get; set; }
		public string SFXCollect { get; set; }

    }
}
