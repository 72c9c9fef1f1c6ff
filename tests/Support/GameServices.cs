using System;
using System.IO;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Services;
using UnityEngine;

namespace Tests.Support
{
	// The game's services started as ProjectRoot starts them, on the shipped game data, with the
	// save in a temporary folder: the database (RegisterDatabase), UserService.PreloadAsync and
	// the Init chain in one transaction (PreloadScene).
	public sealed class GameServices : IDisposable
	{
		public readonly string Folder;
		public ProjectSQLiteDatabaseService Database;
		public UserService UserService;
		public bool FirstLaunch;
		readonly bool _ownsFolder;

		public GameServices(string folder = null)
		{
			_ownsFolder = folder == null;
			Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid());
			Directory.CreateDirectory(Folder);
			Player.Reset();
			Player.SetDataPaths(Folder, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
			if (!ApplicationDetails.Has("test"))
				ApplicationDetails.Add("test", new ProjectApplicationDetails { ApplicationVersion = "1.0.0" });
			ApplicationDetails.CurrentSkin = "test";
			Melsatra.MailService.MailService.ServerFolder = Path.Combine(Folder, "server");
			Melsatra.EventService.EventService.ServerFolder = Path.Combine(Folder, "server");
			Start();
		}

		void Start()
		{
			var unitOfWork = new UnitOfWork();
			SC.RegisterSingleton<IUnitOfWork>(unitOfWork);
			Database = new ProjectSQLiteDatabaseService();
			Database.Connected += connection =>
			{
				Database.Upgrade(ApplicationDetails.GetApplicationVersion("1.0.0"));
				IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
				unitOfWork.Connection = connection;
				IDataAccessObjectExtensionMethods.Connection = connection;
			};
			Database.Disconnected += () =>
			{
				IDataAccessObjectExtensionMethods.UnitOfWork = null;
				unitOfWork.Connection = null;
				IDataAccessObjectExtensionMethods.Connection = null;
			};
			Database.Init("user.gamedata", "app.gamedata");
			SC.RegisterSingleton(Database);

			UserService = new UserService();
			SC.RegisterSingleton(UserService);
			var tenjinService = new TenjinService();
			tenjinService.Init();
			SC.RegisterSingleton(tenjinService);
			var preload = UserService.PreloadAsync();
			while (preload.MoveNext()) { }

			Database.Connection.BeginTransaction();
			FirstLaunch = UserService.CheckFirstLaunch();
			UserService.InitUpdateConstraints();
			UserService.InitUserBuff();
			UserService.InitUserPlayerSkill();
			UserService.InitUserCookSpot();
			UserService.InitUserCustomization();
			UserService.InitUserCustomizationSpot();
			UserService.InitUserIngredient();
			UserService.InitUserRecipe();
			UserService.InitUserTag();
			UserService.InitUserShopSlot();
			UserService.InitUserShopGacha();
			UserService.InitUserFirstOpen();
			UserService.InitUserTool();
			UserService.InitUserToolSpot();
			UserService.InitUserTriggerEvent();
			UserService.InitUserTutorial();
			UserService.InitUserAchievement();
			UserService.InitUserChefChallengeRecipe();
			UserService.InitUserEventChallengeRecipe();
			UserService.InitUserEventSeat();
			UserService.InitUserStoreProduct();
			UserService.InitUserStarterPack();
			UserService.InitUserFBInviteReward();
			UserService.InitLanguage();
			UserService.UpdateHasAchievementReward();
			Database.Connection.Commit();

			var serverMailService = new ServerMailService();
			SC.RegisterSingleton(serverMailService);
			serverMailService.Init(Database.Connection);
			var serverEventService = new ServerEventService();
			SC.RegisterSingleton(serverEventService);
			serverEventService.Init();
			SC.RegisterSingleton(new SocialService());
			UserService.UpdateHasUserRefund();
			UserService.UpdateHasServerMail(false, true);
			UserService.UpdateServerEvent();
		}

		// Saves and closes as ProjectRoot.OnApplicationQuit does (less the update manager).
		public void Quit()
		{
			UserService.CommitUnitOfWork();
			UserService.CommitDatabase();
			Database.Disconnect();
		}

		public void Dispose()
		{
			if (Database.Connection != null)
				Database.Disconnect();
			Player.Reset();
			if (_ownsFolder)
				Directory.Delete(Folder, true);
		}
	}
}
