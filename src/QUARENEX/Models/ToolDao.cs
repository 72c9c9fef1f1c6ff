/*
 * Reads every Tool row and converts it into a business Tool, copying rarity, order, unlock rules,
 * gacha time, skill type and amount, animator and icon names and four SFX fields unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of Tool.
	/// </summary>
	public static class ToolDao
	{
		/// <summary>
		/// Seventeen columns are copied by name; a column added to the table needs its own line
		/// here, or the business Tool leaves it at its default.
		/// </summary>
		private static System.Func<QUARENEX.Models.DB.Tool, QUARENEX.Business.Tool> Map = (record) =>
		{
			return new QUARENEX.Business.Tool()
			{
				ToolId = record.ToolId,
				ToolType = record.ToolType,
				Rarity = record.Rarity,
				Order = record.Order,
				UnlockDinerLevel = record.UnlockDinerLevel,
				UnlockType = record.UnlockType,
				UnlockRequireAmount = record.UnlockRequireAmount,
				UnlockReferenceId = record.UnlockReferenceId,
				GachaTime = record.GachaTime,
				ToolSkillType = record.ToolSkillType,
				ToolSkillAmount = record.ToolSkillAmount,
				AnimatorName = record.AnimatorName,
				Icon = record.Icon,
				SFXCook = record.SFXCook,
				SFXRush = record.SFXRush,
				SFXReady = record.SFXReady,
				SFXCollect = record.SFXCollect,
			};
		};
		
		public static IEnumerable<QUARENEX.Business.Tool> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.Tool>().ToList().Select(Map);
		}
	}
}
