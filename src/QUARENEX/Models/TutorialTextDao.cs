/*
 * Reads the TutorialText table and turns each row into a business TutorialText holding the
 * tutorial name, npc id and seven language texts.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of TutorialText.
	/// </summary>
	public static class TutorialTextDao
	{
		private static System.Func<QUARENEX.Models.DB.TutorialText, QUARENEX.Business.TutorialText> Map = (record) =>
		{
			return new QUARENEX.Business.TutorialText()
			{
				TutorialTextId = record.TutorialTextId,
				TutorialName = record.TutorialName,
				NpcId = record.NpcId,
				TextEN = record.TextEN,
				TextZHTW = record.TextZHTW,
				TextZHCN = record.TextZHCN,
				TextJP = record.TextJP,
				TextKR = record.TextKR,
				TextFR = record.TextFR,
				TextTH = record.TextTH,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.TutorialText> GetAll()
		{
			// Rows are read when GetAll runs, and business objects are created afresh on every
			// enumeration of the result.
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.TutorialText>().ToList().Select(Map);
		}
	}
}
