using SQLite;

namespace Melsatra.Data
{
	/// <summary>
	/// The connection that every Dao reads through, and the UnitOfWork on which data objects are
	/// queued as dirty or deleted. A new object is inserted at once: the Daos cache it by the key
	/// that the insert gives it.
	/// </summary>
	public static class IDataAccessObjectExtensionMethods
	{
		public static SQLiteConnection Connection { get; set; }
		public static IUnitOfWork UnitOfWork { get; set; }

		public static void Create (this IDataAccessObject dao)
		{
			Connection.Insert (dao);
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
