/*
 * Ties a scene of a trigger event to a scene type, a map type and a scene item string.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventScene
	{
		public TriggerEventScene()
		{
		}
		public int TriggerEventSceneId { get; set; }
		public int TriggerEventId { get; set; }
		public string SceneType { get; set; }
		public string MapType { get; set; }
		public string SceneItem { get; set; }
	}
}
