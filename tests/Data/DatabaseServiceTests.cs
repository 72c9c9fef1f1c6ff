using System;
using System.IO;
using System.Linq;
using Melsatra.Data;
using QUARENEX.Business;
using QUARENEX.Models;
using Xunit;

namespace Tests.Data
{
	// ProjectSQLiteDatabaseService joined as ProjectRoot.RegisterDatabase joins it.
	[Collection("Game")]
	public class DatabaseServiceTests : IDisposable
	{
		readonly string _folder = Directory.CreateTempSubdirectory().FullName;
		readonly UnitOfWork _unitOfWork = new UnitOfWork();
		ProjectSQLiteDatabaseService _database;

		public DatabaseServiceTests()
		{
			UnityEngine.Player.Reset();
			UnityEngine.Player.SetDataPaths(_folder, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
		}

		public void Dispose()
		{
			_database.Disconnect();
			Directory.Delete(_folder, true);
		}

		void Start()
		{
			_database = new ProjectSQLiteDatabaseService();
			_database.Connected += connection =>
			{
				_database.Upgrade(new[] { 1, 0, 0 });
				IDataAccessObjectExtensionMethods.UnitOfWork = _unitOfWork;
				_unitOfWork.Connection = connection;
				IDataAccessObjectExtensionMethods.Connection = connection;
			};
			_database.Disconnected += () =>
			{
				IDataAccessObjectExtensionMethods.UnitOfWork = null;
				_unitOfWork.Connection = null;
				IDataAccessObjectExtensionMethods.Connection = null;
			};
			_database.Init("user.gamedata", "app.gamedata");
		}

		[Fact]
		public void ANewFolderGetsTheUserTablesAndTheShippedGameData()
		{
			Start();
			Assert.True(File.Exists(Path.Combine(_folder, "user.gamedata")));
			Assert.Empty(UserDataDao.GetAll());

			var appTables = _database.Connection.QueryScalars<string>("SELECT name FROM app.sqlite_master WHERE type = 'table'");
			var daos = typeof(ToolDao).Assembly.GetTypes().Where(t => t.Namespace == "QUARENEX.Models" && t.Name.EndsWith("Dao"));
			int checkedTables = 0;
			foreach (var dao in daos)
			{
				var record = typeof(ToolDao).Assembly.GetType("QUARENEX.Models.DB." + dao.Name.Substring(0, dao.Name.Length - 3));
				var table = _database.Connection.GetMapping(record).TableName;
				if (!appTables.Contains(table))
					continue;
				var rows = ((System.Collections.IEnumerable)dao.GetMethod("GetAll").Invoke(null, null)).Cast<object>().Count();
				Assert.True(rows > 0, table);
				Assert.Equal(_database.Connection.ExecuteScalar<int>("SELECT count(*) FROM app.\"" + table + "\""), rows);
				checkedTables++;
			}
			Assert.Equal(51, checkedTables);
		}

		[Fact]
		public void ASecondInitKeepsTheSaveAndAResetStartsANewOne()
		{
			Start();
			UserToolDao.GetAll();
			new UserTool { ToolId = 101, IsUnlocked = true }.Create();
			_unitOfWork.Commit();
			_database.Disconnect();

			Start();
			Assert.Equal(101, UserToolDao.GetAll().Single().ToolId);

			_database.Disconnect();
			_database.GetFilePath("user.gamedata", true);
			Start();
			Assert.Empty(UserToolDao.GetAll());
		}
	}
}
