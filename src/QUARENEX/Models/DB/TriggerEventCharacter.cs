/*
 * Maps rows of the trigger_event_character table through sqlite-net attributes, so that each row
 * links one character entry to a trigger event by TriggerEventId and to a scene type.
 */
using UnityEngine;
using SQLite;

namespace QUARENEX.Models.DB
{
	[Table("trigger_event_character")]
	public class TriggerEventCharacter : Melsatra.Data.IDataAccessObject
	{
		/// <summary>
		/// AutoIncrement makes SQLite assign this key on insert, and sqlite-net writes the new
		/// value back into the property.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		[Column("trigger_event_character_id")]
		public int TriggerEventCharacterId { get; set; }

		[Indexed, Column("trigger_event_id")]
		public int TriggerEventId { get; set; }

		[Indexed, Column("scene_type")]
		public string SceneType { get; set; }

		[Column("chracter_type")]
		public string CharacterType { get; set; }

		[Column("npc_id")]
		public int NpcId { get; set; }

		[Column("animation_name")]
		public string AnimationName { get; set; }

		[Column("spot")]
		public string Spot { get; set; }

		[Column("facing")]
		public string Facing { get; set; }

		[Column("move_in")]
		public bool MoveIn { get; set; }
	}
}
