/*
 * Reads all ServerEvent rows and converts each into a business ServerEvent holding only its event
 * id and festival type.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ServerEvent.
	/// </summary>
	public static class ServerEventDao
	{
		private static System.Func<QUARENEX.Models.DB.ServerEvent, QUARENEX.Business.ServerEvent> Map = (record) =>
		{
			return new QUARENEX.Business.ServerEvent()
			{
				EventId = record.EventId,
				FestivalType = record.FestivalType,
			};
		};
		
		/// <summary>
		/// An empty table yields an empty sequence, not null.
		/// </summary>
		public static IEnumerable<QUARENEX.Business.ServerEvent> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ServerEvent>().ToList().Select(Map);
		}
	}
}
