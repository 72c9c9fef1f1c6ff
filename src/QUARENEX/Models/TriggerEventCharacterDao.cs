/*
 * Loads all TriggerEventCharacter rows and maps each into a business object linking a trigger
 * event to a character's scene, type, npc, animation, spot, facing and move-in values.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of TriggerEventCharacter.
	/// </summary>
	public static class TriggerEventCharacterDao
	{
		/// <summary>
		/// The trigger event id is copied as a plain value; grouping characters by event is left to
		/// callers.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.TriggerEventCharacter, QUARENEX.Business.TriggerEventCharacter> Map = (record) =>
		{
			return new QUARENEX.Business.TriggerEventCharacter()
			{
				TriggerEventCharacterId = record.TriggerEventCharacterId,
				TriggerEventId = record.TriggerEventId,
				SceneType = record.SceneType,
				CharacterType = record.CharacterType,
				NpcId = record.NpcId,
				AnimationName = record.AnimationName,
				Spot = record.Spot,
				Facing = record.Facing,
				MoveIn = record.MoveIn,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.TriggerEventCharacter> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.TriggerEventCharacter>().ToList().Select(Map);
		}
	}
}
