/*
 * Turns every ScheduleNotificationText row into a business object carrying the notification type
 * and its text in seven languages, read through the static connection.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of ScheduleNotificationText.
	/// </summary>
	public static class ScheduleNotificationTextDao
	{
		/// <summary>
		/// Plain one-to-one copy; if a language column is added to the table, it must also be
		/// assigned here or the business object leaves it at its default.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.ScheduleNotificationText, QUARENEX.Business.ScheduleNotificationText> Map = (record) =>
		{
			return new QUARENEX.Business.ScheduleNotificationText()
			{
				ScheduleNotificationTextId = record.ScheduleNotificationTextId,
				ScheduleNotificationType = record.ScheduleNotificationType,
				TextEN = record.TextEN,
				TextZHTW = record.TextZHTW,
				TextZHCN = record.TextZHCN,
				TextJP = record.TextJP,
				TextKR = record.TextKR,
				TextFR = record.TextFR,
				TextTH = record.TextTH,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.ScheduleNotificationText> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.ScheduleNotificationText>().ToList().Select(Map);
		}
	}
}
