namespace Melsatra.Data
{
	/// <summary>
	/// Marks an SQLite row object that the UnitOfWork can insert, update and delete.
	/// </summary>
	public interface IDataAccessObject
	{
	}
}
