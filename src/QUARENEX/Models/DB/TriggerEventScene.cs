/*
 * Maps rows of the trigger_event_scene table, pairing a trigger event with a scene type, a map
 * type and a scene item. TriggerEventId and SceneType each carry a non-unique index for lookups.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("trigger_event_scene")]
	public class TriggerEventScene : Melsatra.Data.IDataAccessObject
	{	
		[PrimaryKey, AutoIncrement]
		[Column("trigger_event_scene_id")]
		public int TriggerEventSceneId { get; set; }

		[Indexed, Column("trigger_event_id")]
		public int TriggerEventId { get; set; }

		[Indexed, Column("scene_type")]
		public string SceneType { get; set; }

		[Column("map_type")]
		public string MapType { get; set; }

		[Column("scene_item")]
		public string SceneItem { get; set; }
	}	
}
