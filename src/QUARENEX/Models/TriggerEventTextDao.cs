/*
 * Loads every TriggerEventText row and maps it to a business TriggerEventText with its event id,
 * text type and the text in seven languages.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of TriggerEventText.
	/// </summary>
	public static class TriggerEventTextDao
	{
		/// <summary>
		/// Language strings are copied as stored; no fallback between languages is applied when one
		/// is empty or null.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.TriggerEventText, QUARENEX.Business.TriggerEventText> Map = (record) =>
		{
			return new QUARENEX.Business.TriggerEventText()
			{
				TriggerEventTextId = record.TriggerEventTextId,
				TriggerEventId = record.TriggerEventId,
				TriggerEventTextType = record.TriggerEventTextType,
				TextEN = record.TextEN,
				TextZHTW = record.TextZHTW,
				TextZHCN = record.TextZHCN,
				TextJP = record.TextJP,
				TextKR = record.TextKR,
				TextFR = record.TextFR,
				TextTH = record.TextTH,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.TriggerEventText> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.TriggerEventText>().ToList().Select(Map);
		}
	}
}
