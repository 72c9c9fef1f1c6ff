using SQLite;

namespace Melsatra.Data
{
	/// <summary>
	/// The connection that every Dao reads through, and the UnitOfWork on which data objects are
	/// queued as new, dirty or deleted.
	/// </summary>
	public static class IDataAccessObjectExtensionMethods
	{
		public static SQLiteConnection Connection { get; set; }
		public static IUnitOfWork UnitOfWork { get; set; }

		public static void Create (this IDataAccessObject dao)
		{
			UnitOfWork.MarkNew (dao);
		}

		public static void Save (this IDataAccessObject dao)
		{
			UnitOfWork.MarkDirty (dao);
		}

		public static void Remove (this IDataAccessObject dao)
		{
			UnitOfWork.MarkDeleted (dao);
		}
	}
}
