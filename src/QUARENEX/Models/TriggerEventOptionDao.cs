/*
 * Loads all TriggerEventOption rows and builds a business option from each, carrying its event id,
 * weight, option and output types, output reference, rating, amount and icon.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of TriggerEventOption.
	/// </summary>
	public static class TriggerEventOptionDao
	{
		/// <summary>
		/// Weight is copied raw; nothing here normalizes weights across the options of one event.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.TriggerEventOption, QUARENEX.Business.TriggerEventOption> Map = (record) =>
		{
			return new QUARENEX.Business.TriggerEventOption()
			{
				TriggerEventOptionId = record.TriggerEventOptionId,
				TriggerEventId = record.TriggerEventId,
				Weight = record.Weight,
				OptionType = record.OptionType,
				OutputType = record.OutputType,
				OutputReferenceId = record.OutputReferenceId,
				OutputRating = record.OutputRating,
				OutputAmount = record.OutputAmount,
				Icon = record.Icon,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.TriggerEventOption> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.TriggerEventOption>().ToList().Select(Map);
		}
	}
}
