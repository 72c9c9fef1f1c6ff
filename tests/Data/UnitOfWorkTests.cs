/*
 * Tests the UnitOfWork against a temporary SQLite file. The constructor gives one connection to
 * both the static IDataAccessObjectExtensionMethods and the UnitOfWork, and Dispose clears them.
 * Together the tests show that Create writes a row at once while Save and Remove wait in a queue
 * until Commit. A failed Commit keeps that queue, and a Commit with no connection writes nothing.
 */
using System;
using System.IO;
using System.Linq;
using Melsatra.Data;
using QUARENEX.Business;
using QUARENEX.Models;
using SQLite;
using Xunit;

namespace Tests.Data
{
	// The Daos and the UnitOfWork joined as ProjectRoot joins them: one connection on
	// IDataAccessObjectExtensionMethods and on the UnitOfWork.
	[Collection("Game")]
	public class UnitOfWorkTests : IDisposable
	{
		/// <summary>
		/// A new file name for each test instance, so no test sees rows left by another.
		/// </summary>
		readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gamedata");
		readonly SQLiteConnection _connection;
		readonly UnitOfWork _unitOfWork = new UnitOfWork();

		public UnitOfWorkTests()
		{
			_connection = new SQLiteConnection(_file);
			_connection.CreateTable<QUARENEX.Models.DB.UserTool>();
			_unitOfWork.Connection = _connection;
			// These statics are shared by every Dao call, so Dispose must reset them.
			IDataAccessObjectExtensionMethods.Connection = _connection;
			IDataAccessObjectExtensionMethods.UnitOfWork = _unitOfWork;
			UserToolDao.GetAll().ToList();
		}

		public void Dispose()
		{
			// Cleared before the close, so nothing keeps the closed connection.
			IDataAccessObjectExtensionMethods.Connection = null;
			IDataAccessObjectExtensionMethods.UnitOfWork = null;
			_connection.Close();
			File.Delete(_file);
		}

		/// <summary>
		/// Reads through a second connection, counting only what has reached the file.
		/// </summary>
		int RowsOnFile()
		{
			using (var reader = new SQLiteConnection(_file))
				return reader.Table<QUARENEX.Models.DB.UserTool>().Count();
		}

		[Fact]
		public void CreatedObjectsReachTheFileAtOnceAndSavedOnesOnCommit()
		{
			var tool = new UserTool { ToolId = 7, Level = 1, IsUnlocked = true };
			tool.Create();
			Assert.Equal(1, RowsOnFile());

			tool.Level = 3;
			tool.Save();
			_unitOfWork.Commit();
			var back = UserToolDao.GetAll().Single();
			Assert.Equal(7, back.ToolId);
			Assert.Equal(3, back.Level);
			Assert.True(back.IsUnlocked);
		}

		[Fact]
		public void DeleteOfANewObjectDropsIt()
		{
			var row = new QUARENEX.Models.DB.UserTool { ToolId = 1 };
			row.Create();
			row.Remove();
			_unitOfWork.Commit();
			Assert.Equal(0, RowsOnFile());
		}

		[Fact]
		public void UpdateAfterDeleteThrows()
		{
			var row = new QUARENEX.Models.DB.UserTool { ToolId = 1 };
			row.Remove();
			// After Remove has been called on an object, a later Save on it throws.
			Assert.Throws<InvalidOperationException>(() => row.Save());
		}

		// A write that throws rolls the whole commit back, and what was queued waits for the next.
		[Fact]
		public void AFailedCommitKeepsItsQueue()
		{
			var tool = new QUARENEX.Models.DB.UserTool { ToolId = 3, Level = 1 };
			tool.Create();
			tool.Level = 2;
			tool.Save();
			// user_recipe has no table yet, so its delete throws.
			new QUARENEX.Models.DB.UserRecipe { RecipeId = 1 }.Remove();
			// The failing recipe delete makes the whole Commit throw.
			Assert.Throws<SQLiteException>(() => _unitOfWork.Commit());

			_connection.CreateTable<QUARENEX.Models.DB.UserRecipe>();
			// The queued Save survived the failure: this Commit writes Level 2.
			_unitOfWork.Commit();
			using (var reader = new SQLiteConnection(_file))
				Assert.Equal(2, reader.Table<QUARENEX.Models.DB.UserTool>().Single().Level);
		}

		[Fact]
		public void NothingIsWrittenWithoutAConnectionAndTheQueueWaits()
		{
			var row = new QUARENEX.Models.DB.UserTool { ToolId = 2 };
			row.Create();
			// With no connection, the Commit below leaves the queued Remove waiting, so the row
			// stays on file.
			_unitOfWork.Connection = null;
			row.Remove();
			_unitOfWork.Commit();
			Assert.Equal(1, RowsOnFile());

			_unitOfWork.Connection = _connection;
			_unitOfWork.Commit();
			Assert.Equal(0, RowsOnFile());
		}
	}
}
