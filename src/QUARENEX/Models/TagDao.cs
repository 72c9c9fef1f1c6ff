/*
 * Loads every Tag row and returns business Tag objects holding the tag id, tag type and icon.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Models.DB;

namespace QUARENEX.Models
{
	/// <summary>
	/// 	Dao class of Tag.
	/// </summary>
	public static class TagDao
	{
		private static System.Func<QUARENEX.Models.DB.Tag, QUARENEX.Business.Tag> Map = (record) =>
		{
			return new QUARENEX.Business.Tag()
			{
				TagId = record.TagId,
				TagType = record.TagType,
				Icon = record.Icon,
			};
		};
		
		/// <summary>
		/// Rows are read when GetAll is called; mapping happens as the result is enumerated.
		/// </summary>
		public static IEnumerable<QUARENEX.Business.Tag> GetAll()
		{
			return IDataAccessObjectExtensionMethods.Connection.Table<QUARENEX.Models.DB.Tag>().ToList().Select(Map);
		}
	}
}
