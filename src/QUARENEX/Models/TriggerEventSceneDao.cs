/*
 * Reads every TriggerEventScene row and converts it into a business object holding its trigger
 * event id, scene type, map type and scene item.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of TriggerEventScene.
	/// </summary>
	public static class TriggerEventSceneDao
	{
		private static System.Func<QUARENEX.Models.DB.TriggerEventScene, QUARENEX.Business.TriggerEventScene> Map = (record) =>
		{
			return new QUARENEX.Business.TriggerEventScene()
			{
				TriggerEventSceneId = record.TriggerEventSceneId,
				TriggerEventId = record.TriggerEventId,
				SceneType = record.SceneType,
				MapType = record.MapType,
				SceneItem = record.SceneItem,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.TriggerEventScene> GetAll()
		{
			// Each call queries the full table again; nothing is cached in this class.
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.TriggerEventScene>().ToList().Select(Map);
		}
	}
}
