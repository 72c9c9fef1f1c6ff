using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Views;

namespace Host
{
	/// <summary>
	/// Plays Unity's part: gives the scenes their roots, runs frames and turns a player's commands
	/// into taps, typing and waits.
	/// </summary>
	public class GameHost
	{
		public const string Version = "1.0.0";

		readonly TextWriter _output;
		static TextWriter s_log;

		static GameHost()
		{
			Player.Logged += line => s_log?.WriteLine(line);
		}

		/// <summary>
		/// Commands are echoed to output; what the game logs goes there too unless it is the console,
		/// where the engine writes it already.
		/// </summary>
		public GameHost(TextWriter output)
		{
			_output = output;
			s_log = output == Console.Out ? null : output;
		}

		static string[] Numbered(string name, int count)
		{
			return Enumerable.Range(1, count).Select(i => name + i).ToArray();
		}

		/// <summary>
		/// The items that MainScene's lists hold, by class and field: spots by the names that the
		/// code looks up, and as many stars, slots and tiles as the code fills.
		/// </summary>
		static readonly Dictionary<string, string[]> SceneLists = new Dictionary<string, string[]>
		{
			{ "MapView.CookSpotTransformList", Numbered("CookSpot", 4) },
			{ "MapView.PlayerSpotList", new[] { "KitchenStandSpot" }.Concat(Numbered("CheckSpot", 4)).ToArray() },
			{ "TriggerEventPanelView.SceneSpotList", new[] { "LeftSpot", "MiddleSpot", "RightSpot" } },
			{ "ChefChallengeTransitionOverlayView.SceneSpotList", new[] { "KitchenLeftSpot", "KitchenRightSpot", "KitchenPlayerWaveSpot", "KitchenWaiterSpot", "RestaurantSitSpot", "RestaurantWaiterSpot" } },
			{ "ShopGachaPanelView.TileList", Numbered("Tile", 25) },
			{ "RecipeDetailPanelView.RatingStarList", Numbered("Star", 5) },
			{ "RecipeElementView.RatingStarList", Numbered("Star", 5) },
			{ "ChefChallengeElementView.RatingStarList", Numbered("Star", 5) },
			{ "EventChallengeElementView.RatingStarList", Numbered("Star", 5) },
			{ "GachaRecipeResultPanelView.RatingStarList", Numbered("Star", 5) },
			{ "AchievementElementView.LevelStarList", Numbered("Star", 5) },
			{ "EarnPanelView.RewardObjectList", Numbered("Reward", 3) },
			{ "EarnPanelView.RewardIconList", Numbered("RewardIcon", 3) },
			{ "EarnPanelView.RewardTypeTextList", Numbered("RewardType", 3) },
			{ "EarnPanelView.RewardAmountTextList", Numbered("RewardAmount", 3) },
			{ "StarterPackPanelView.CurrencyContainerList", Numbered("Currency", 3) },
			{ "StarterPackPanelView.CurrencyTypeTextList", Numbered("CurrencyType", 3) },
			{ "StarterPackPanelView.CurrencyIconList", Numbered("CurrencyIcon", 3) },
			{ "StarterPackPanelView.CurrencyAmountTextList", Numbered("CurrencyAmount", 3) },
			{ "StoreProductBundleElementView.RewardIconList", Numbered("RewardIcon", 3) },
			{ "StoreProductBundleElementView.RewardAmountTextList", Numbered("RewardAmount", 3) },
			{ "EventPackElementView.RewardIconList", Numbered("RewardIcon", 3) },
			{ "EventPackElementView.RewardAmountTextList", Numbered("RewardAmount", 3) },
			{ "WhatsNewPanelView.EventRecipeIconList", Numbered("EventRecipe", 3) },
			{ "EventPanelView.EventGuideRecipeIconList", Numbered("EventRecipe", 3) },
			{ "TutorialView.TutorialHandList", Numbered("Hand", 1) },
			{ "Atlas.AtlasTextureList", new[] { "recipe" } },
			{ "FoodQuizPanelView.TagContainerList", Numbered("Tag", 2) },
			{ "FoodQuizPanelView.TagIconList", Numbered("TagIcon", 2) },
			{ "FoodQuizPanelView.ChoiceBackgroundList", Numbered("Choice", 3) },
			{ "FoodQuizPanelView.ChoiceRecipeDishList", Numbered("ChoiceDish", 3) },
			{ "FoodQuizPanelView.ChoiceRecipeIconList", Numbered("ChoiceRecipe", 3) },
			{ "FoodQuizPanelView.ChoiceCrossIconList", Numbered("ChoiceCross", 3) },
			{ "FoodQuizPanelView.ChoiceMaskList", Numbered("ChoiceMask", 3) },
			{ "FoodQuizPanelView.ChoiceInfoButtonList", Numbered("ChoiceInfo", 3) },
			{ "FoodQuizResultPanelView.TagIconList", Numbered("TagIcon", 2) },
			{ "FoodQuizResultPanelView.RecipeContainerList", Numbered("Recipe", 3) },
			{ "FoodQuizResultPanelView.RecipeDishList", Numbered("RecipeDish", 3) },
			{ "FoodQuizResultPanelView.RecipeIconList", Numbered("RecipeIcon", 3) },
			{ "FoodQuizResultPanelView.AnswerIconList", Numbered("Answer", 3) },
		};

		/// <summary>
		/// Buttons that the scene wires to a handler other than the one named after them, by class
		/// and handler.
		/// </summary>
		static readonly Dictionary<string, string[]> SceneButtons = new Dictionary<string, string[]>
		{
			{ "ShopSlotPanelView.OnBuyButtonClick", new[] { "FreeButton" } },
		};

		/// <summary>
		/// Containers that the scene holds buttons and spots in, by class and container: the handlers
		/// of its buttons and the objects in it, which a finger cannot reach while it is hidden.
		/// </summary>
		static readonly Dictionary<string, string[]> SceneContainers = new Dictionary<string, string[]>
		{
			{ "OptionPanelView.CheatGrid", new[] { "OnEarnCoinButtonClick", "OnEarnGemButtonClick", "OnEarnCashButtonClick", "OnEarnMagicPowderButtonClick",
				"OnEarnEventPointButtonClick", "OnCompleteEventQuestButtonClick", "OnResetCurrencyButtonClick", "OnToggleTriggerEventIdButtonClick",
				"OnTriggerEventButtonClick", "OnTriggerFoodQuizButtonClick", "OnShowNpcButtonClick", "OnAddIngredientButtonClick",
				"OnForceNextDinerLevelButtonClick", "OnNextDinerLevelButtonClick", "OnCompleteChefChallengeButtonClick", "OnAllRecipeRatingUpButtonClick",
				"OnResetFoodButtonClick", "OnRefreshShopButtonClick", "OnResetFBInviteButtonClick", "OnSkipStarterPackButtonClick",
				"OnSkipAllStarterPackButtonClick", "OnUnlockAllToolButtonClick", "OnUnlockAllCustomizationButtonClick", "OnAddFBInviteCountButtonClick",
				"OnCheatIAPButtonClick", "OnCheatSkipVideoButtonClick", "OnCheatEventSeatCooldownText", "OnCheatForceShinyButtonClick",
				"OnCheatShowHintButtonClick", "OnResetButtonClick" } },
			{ "ChefChallengePanelView.CompleteContainer", new[] { "OnCompleteButtonClick" } },
			{ "ShopGachaPanelView.RetryContainer", new[] { "OnVideoRetryButtonClick", "OnGemRetryButtonClick", "OnCloseRetryButtonClick" } },
			{ "ShopGachaPanelView.ResultContainer", new[] { "OnRestartButtonClick", "OnConfirmResultButtonClick" } },
			{ "MapView.CookSpotContainer", Numbered("CookSpot", 4) },
			{ "EventPanelView.EventGuideContainer", new[] { "OnEventGuideRewardButtonClick", "OnCloseEventGuideButtonClick" } },
		};

		/// <summary>
		/// Whether the view (the first active one of its class where none is given) holds this
		/// handler's button or this object in a container that is hidden.
		/// </summary>
		static bool InHiddenContainer(MonoBehaviour view, string name)
		{
			return SceneContainers.Where(c => c.Value.Contains(name) && (view == null || c.Key.StartsWith(view.GetType().Name + "."))).Any(c =>
			{
				var path = c.Key.Split('.');
				var owner = view ?? FindView(path[0]);
				var container = owner.GetType().GetField(path[1]).GetValue(owner);
				return !(container as GameObject ?? ((Component)container).gameObject).activeInHierarchy;
			});
		}

		/// <summary>
		/// Starts the game on a data folder: Opening, which loads MainScene, whose root holds
		/// ProjectRoot. A development build has cheats and the pass panel enabled.
		/// </summary>
		public void Start(string dataFolder, bool enableCheat = false)
		{
			Player.DebugBuild = enableCheat;
			Directory.CreateDirectory(dataFolder);
			Player.Reset();
			Player.SetDataPaths(Path.GetFullPath(dataFolder), Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
			// The servers', the device cloud's and Facebook's stand-ins keep their files in the data folder.
			Melsatra.MailService.MailService.ServerFolder = Path.Combine(Application.persistentDataPath, "server");
			Melsatra.EventService.EventService.ServerFolder = Path.Combine(Application.persistentDataPath, "server");
			Melsatra.iCloudService.iCloudService.CloudFolder = Path.Combine(Application.persistentDataPath, "icloud");
			Melsatra.SocialPlatformService.FacebookService.SaveFolder = Path.Combine(Application.persistentDataPath, "facebook");
			// The views that ViewManager shows itself start hidden, as the scene holds them.
			Player.StartsInactive = type => typeof(BaseUIView).IsAssignableFrom(type) && !typeof(BaseElementView).IsAssignableFrom(type);
			// No art here: the recipe atlas holds a blank picture under each recipe icon that the game data names, and
			// the dummy that the game shows for a recipe whose picture is missing.
			string[] recipeIcons;
			using (var gameData = new SQLite.SQLiteConnection(Path.Combine(Application.streamingAssetsPath, "app.gamedata"), SQLite.SQLiteOpenFlags.ReadOnly))
				recipeIcons = gameData.QueryScalars<string>("SELECT icon FROM recipe").Append("recipe_dummy").ToArray();
			Player.ResourceItems = path => path == "Atlases/recipe" ? recipeIcons : null;
			// An element's first child is its prefab's content wrapper, which the element shows and hides as it scrolls.
			Player.FirstChild = type => typeof(BaseElementView).IsAssignableFrom(type) ? "Content" : null;
			Player.ListItems = field => SceneLists.TryGetValue(field.DeclaringType.Name + "." + field.Name, out var items) ? items : null;
			Player.RegisterScene("Opening", () => new GameObject("Opening").AddComponent<Opening>());
			Player.RegisterScene("MainScene", () =>
			{
				// The scene's event system: the map asks it whether a touch is over the UI, and a
				// panel focuses its input field through it.
				new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
				var root = new GameObject("ProjectRoot").AddComponent<ProjectRoot>();
				root.ApplicationSkin = ApplicationSkin.Default;
				root.ApplicationDetailsSettings = new[]
				{
					new ProjectApplicationDetails
					{
						SkinName = "Default",
						ApplicationVersion = Version,
						EnableCheat = enableCheat,
						EnablePassIAPPanel = enableCheat,
						AndroidInfo = new Melsatra.AndroidPlatformInfo { ProductName = "Diner", ApplicationName = "Diner" },
						IosInfo = new Melsatra.IosPlatformInfo { ProductName = "Diner", ApplicationName = "Diner" },
						AndroidPluginInfo = new PluginInfo
						{
							IronSourceInfo = new IronSourceInfo
							{
								AppId = "local",
								ZoneInfo = new[] { new IronSourceZoneInfo { Name = "DefaultZone", ZoneID = "DefaultZone" } },
							},
						},
					},
				};
			});
			// A start stands for a new launch of the app: the details that an earlier start in this
			// process registered go, so ProjectRoot registers this build's.
			((System.Collections.IDictionary)typeof(Melsatra.ApplicationDetails).GetField("Presets", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Remove(ApplicationSkin.Default);
			Player.LoadScene("Opening");
			Player.RunSeconds(5f);
		}

		/// <summary>
		/// Runs one command; false once the game has quit.
		/// </summary>
		public bool Run(string line)
		{
			_output.WriteLine("> " + line);
			var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return !Player.HasQuit;
			switch (words[0])
			{
				case "quit":
					Application.Quit();
					break;
				case "pause":
					// The app goes to the background and comes back.
					Player.Pause(true);
					Player.Pause(false);
					Player.RunSeconds(1f);
					break;
				case "wait":
					Player.RunSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "show":
					foreach (var text in ActiveTexts(FindView(words[1])))
						_output.WriteLine(text);
					break;
				case "tap":
					{
						var target = Player.FindAll<GameObject>().FirstOrDefault(go => go.name == words[1] && go.activeInHierarchy);
						if (target == null || InHiddenContainer(null, words[1]))
							throw new InvalidOperationException("no active " + words[1]);
						Player.Tap(target);
						Player.RunSeconds(0.5f);
						break;
					}
				case "set":
					{
						var (view, field) = Target(words[1]);
						var input = (InputField)view.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
						input.text = words.Length > 2 ? words[2] : "";
						Player.RunSeconds(0.1f);
						break;
					}
				default:
					{
						var (view, handler) = Target(words[0]);
						// A handler's buttons (the one by its name, where the view has it, and those that the
						// scene wires to it): one must be shown and enabled for it to be tapped.
						var names = handler.StartsWith("On") && handler.EndsWith("Click") ? new[] { handler.Substring(2, handler.Length - 7) } : new string[0];
						var buttons = names.Concat(SceneButtons.GetValueOrDefault(view.GetType().Name + "." + handler, new string[0]))
							.Select(name => view.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(view) as Button).Where(b => b != null).ToList();
						if (buttons.Count > 0 && !buttons.Any(b => b.gameObject.activeInHierarchy) || InHiddenContainer(view, handler))
							throw new InvalidOperationException(handler + ": its button is not shown");
						if (buttons.Count > 0 && !buttons.Any(b => b.gameObject.activeInHierarchy && b.enabled))
							throw new InvalidOperationException(handler + ": its button is disabled");
						view.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes).Invoke(view, null);
						Player.RunSeconds(0.5f);
						break;
					}
			}
			return !Player.HasQuit;
		}

		/// <summary>
		/// "View.Member" or "View[i].Member": the i-th active view of that class.
		/// </summary>
		static (MonoBehaviour, string) Target(string path)
		{
			int dot = path.LastIndexOf('.');
			return (FindView(path.Substring(0, dot)), path.Substring(dot + 1));
		}

		public static MonoBehaviour FindView(string name)
		{
			int index = 0;
			int bracket = name.IndexOf('[');
			if (bracket >= 0)
			{
				index = int.Parse(name.Substring(bracket + 1, name.IndexOf(']') - bracket - 1));
				name = name.Substring(0, bracket);
			}
			var views = Player.FindAll<MonoBehaviour>().Where(v => v.GetType().Name == name && v.gameObject.activeInHierarchy).ToList();
			if (index >= views.Count)
				throw new InvalidOperationException("no active " + name + (index > 0 ? "[" + index + "]" : ""));
			return views[index];
		}

		/// <summary>
		/// What a view shows: its active texts, each under the name of its object.
		/// </summary>
		public static IEnumerable<string> ActiveTexts(MonoBehaviour view)
		{
			return view.gameObject.GetComponentsInChildren<Text>()
				.Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
				.Select(t => t.gameObject.name + ": " + t.text);
		}
	}
}
