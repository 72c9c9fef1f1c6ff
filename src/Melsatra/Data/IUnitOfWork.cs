namespace Melsatra.Data
{
	/// <summary>
	/// Queued inserts, updates and deletes of data objects, written together on Commit.
	/// </summary>
	public interface IUnitOfWork
	{
		void MarkNew (IDataAccessObject entity);
		void MarkDirty (IDataAccessObject entity);
		void MarkDeleted (IDataAccessObject entity);
		void Commit ();
	}
}
