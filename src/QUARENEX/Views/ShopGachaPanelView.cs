/*
 * Runs one shop gacha round on a 5x5 board of tiles: each round spends energy, hides two
 * ingredient patterns and, once the intro tutorial is done, optional currency bonuses and coins
 * under the tiles, then gives the player a limited number of steps to reveal them. Init builds the
 * reusable tile, pattern, progress and result views on its first call and then calls
 * GenerateNewPattern, which lays out the board and starts the shuffle animation. Reveals are
 * reported through the public CheckUnlockIngredient, CheckUnlockShopGachaBonus,
 * CheckUpdateBonusCoin and UpdateAttemptCount, which grant rewards at once and count down
 * _remainItemCount and _remainSteps. The round ends with the result popup when every item is
 * found, or when steps run out, after a retry offer paid by video or currency. Tutorial state
 * gates the bonuses, the retry offer, the hints and the result buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using Melsatra.AdsService;
using DG.Tweening;
using QUARENEX.Business;
using QUARENEX.Services;

namespace QUARENEX.Views
{
	/// <summary>
	/// Per-round state below is reset by GenerateNewPattern; the view lists are built once by Init
	/// and reused across rounds.
	/// </summary>
	public class ShopGachaPanelView : BasePanelView
	{
		private IAdsService _AdsService;
		/// <summary>
		/// Resolved through SC.TryResolve on first use and cached; while it stays null, every
		/// access tries to resolve it again, and callers must handle null.
		/// </summary>
		protected IAdsService AdsService
		{
			get
			{
				if (_AdsService == null) SC.TryResolve(out _AdsService);
				return _AdsService;
			}
		}

		private UserData _userData;
		private UserShopGacha _userShopGacha;
		/// <summary>
		/// Filled through the ref argument of GetGachaIngredientList each round and only used as an
		/// argument in the result stats.
		/// </summary>
		private int _shopGachaConfigId;
		/// <summary>
		/// Kept so CheckUnlockShopGachaBonus can tell by reference which bonus slot a revealed item
		/// belongs to; both are null when no bonus is set for this round.
		/// </summary>
		private GachaItemInfo _bonusItem1;
		private GachaItemInfo _bonusItem2;

		public UIAnimator TileSuffleAnimator;
		/// <summary>
		/// Grid slot transforms read by index: FinishTileShuffleAnimation moves tile i to
		/// TileList[i], so it needs an entry for each of the 25 tiles, in the same row-major order.
		/// </summary>
		public List<Transform> TileList;
		public GameObject TilePrefab;
		public Transform TileViewContainer;

		/// <summary>
		/// Index 0 is the first ingredient and index 1 the second; the rest of the class reads both
		/// entries, so the list from UserService needs at least two.
		/// </summary>
		private List<GachaItemInfo> _ingredientList = new List<GachaItemInfo>();
		/// <summary>
		/// Row-major board: tile index = column + row * BOARD_SIZE, so index 12 is the centre and
		/// index 6 is row 1, column 1.
		/// </summary>
		private List<ShopGachaTileView> _tileViewList = new List<ShopGachaTileView>();
		/// <summary>
		/// Shuffled copy of _tileViewList; ingredient 2, each bonus item and the coin placement
		/// each reshuffle it, so each picks its tiles independently.
		/// </summary>
		private List<ShopGachaTileView> _randomList;

		public LayoutGroup Ingredient1ProgressGrid;
		public LayoutGroup Ingredient2ProgressGrid;
		public LayoutGroup BonusItem1ProgressGrid;
		public LayoutGroup BonusItem2ProgressGrid;
		public GameObject ProgressPrefab;
		/// <summary>
		/// Five slots per ingredient; a pattern with more than five cells still shows only five
		/// slots.
		/// </summary>
		private List<ShopGachaProgressView> _ingredient1ProgressList = new List<ShopGachaProgressView>();
		private List<ShopGachaProgressView> _ingredient2ProgressList = new List<ShopGachaProgressView>();
		private ShopGachaProgressView _bonusItem1Progress;
		private ShopGachaProgressView _bonusItem2Progress;

		public Text AttemptCountText;
		public CanvasGroup ItemGrid;

		public Image Ingredient1Background;
		public Image Ingredient1Icon;
		public Text Ingredient1RarityText;
		public Image Ingredient1Frame;
		public Text Ingredient1QuantityText;

		public Image Ingredient2Background;
		public Image Ingredient2Icon;
		public Text Ingredient2RarityText;
		public Image Ingredient2Frame;
		public Text Ingredient2QuantityText;

		public GameObject BonusItem1Container;
		public Image BonusItem1Background;
		public Image BonusItem1Icon;
		public Text BonusItem1Text;
		public Image BonusItem1Frame;
		public Text BonusItem1AmountText;

		public GameObject BonusItem2Container;
		public Image BonusItem2Background;
		public Image BonusItem2Icon;
		public Text BonusItem2Text;
		public Image BonusItem2Frame;
		public Text BonusItem2AmountText;

		private const int BOARD_SIZE = 5;
		/// <summary>
		/// Number of '1' cells actually placed on the board for each ingredient; UpdateProgress
		/// subtracts the hidden count from these to fill progress slots.
		/// </summary>
		private int _ingredient1PatternCount;
		private int _ingredient2PatternCount;
		/// <summary>
		/// Items left to find: starts at 2 for the ingredients and grows by one per configured
		/// bonus item; reaching 0 opens the result popup.
		/// </summary>
		private int _remainItemCount;
		/// <summary>
		/// Steps taken this round, reported to stats when the shop tutorial starts.
		/// </summary>
		private int _usedSteps;
		private int _remainSteps;
		/// <summary>
		/// Set before the ad plays so a second tap cannot start another ad; cleared again if the ad
		/// does not play, and used to pick the video stats key.
		/// </summary>
		private bool _adsWatched;
		/// <summary>
		/// True once a retry was bought by video or currency, so the retry offer appears at most
		/// once per round.
		/// </summary>
		private bool _retried;
		/// <summary>
		/// Sum of coins already earned from revealed coin tiles, shown as one coin row in the
		/// results.
		/// </summary>
		private int _bonusCoin;
		/// <summary>
		/// Buff flags are read once per round in GenerateNewPattern, so a buff that expires
		/// mid-round still doubles that round's rewards.
		/// </summary>
		private bool _doubleIngredientBuff;
		private bool _doubleShopGachaBonus;

		public GameObject PatternContainer;
		public GameObject IngredientPatternContainer;
		public GridLayoutGroup PatternGrid;
		public GameObject PatternPrefab;
		public Text IngredientNameText;
		public Text RequireDiscoverText;
		/// <summary>
		/// Sixteen cells are built, so only the first sixteen characters of a pattern can be
		/// displayed.
		/// </summary>
		private List<ShopGachaPatternView> _patternList = new List<ShopGachaPatternView>();

		public GameObject RetryContainer;
		public Image RetryBlocker;
		public GameObject RetryContent;
		public Button VideoRetryButton;
		public GameObject VideoRetryBlock;
		public Text VideoRetryRemainTimeText;
		public Text RetryAttemptCountText;
		public Text GemRetryButtonText;

		public GameObject ResultContainer;
		public Image ResultBlocker;
		public GameObject ResultContent;
		public Text ResultTitleText;
		public LayoutGroup ResultGrid;
		public GameObject ResultPrefab;
		public Text NoItemFoundText;
		private List<ShopGachaResultView> _resultList = new List<ShopGachaResultView>();
		/// <summary>
		/// Rewards granted this round in the order they were found; UpdateResultContainer appends
		/// the coin total before rendering.
		/// </summary>
		private List<GachaItemInfo> _resultInfoList = new List<GachaItemInfo>();

		public GameObject ContinueContainer;
		public Text EnergyText;
		public GameObject CannotContinueContainer;
		public Text CannotContinueText;

		public GameObject GachaGuideContainer;
		public Image GachaGuideBlocker;
		public GameObject GachaGuideContent;
		public Text GachaGuideRarityText;

		public Button CheatAddStepButton;
		public Button CheatRefreshButton;

		/// <summary>
		/// Guards the one-time view creation in Init so repeated Init calls reuse the same objects.
		/// </summary>
		private bool _inited;
		/// <summary>
		/// Prepares the panel for the given gacha and immediately starts a round, which spends
		/// energy through GenerateNewPattern.
		/// </summary>
		public void Init(UserShopGacha userShopGacha)
		{
			if (!_inited)
			{
				// 25 tiles is BOARD_SIZE * BOARD_SIZE; all board index arithmetic assumes this
				// count.
				for (int i = 0; i < 25; i += 1)
				{
					_tileViewList.Add(CreateTileView(i));
				}
				for (int i = 0; i < 16; i += 1)
				{
					_patternList.Add(CreatePatternView(PatternGrid.transform));
				}
				for (int i = 0; i < 5; i += 1)
				{
					_ingredient1ProgressList.Add(CreateProgressView(Ingredient1ProgressGrid.transform));
				}
				for (int i = 0; i < 5; i += 1)
				{
					_ingredient2ProgressList.Add(CreateProgressView(Ingredient2ProgressGrid.transform));
				}
				_bonusItem1Progress = CreateProgressView(BonusItem1ProgressGrid.transform);
				_bonusItem2Progress = CreateProgressView(BonusItem2ProgressGrid.transform);
				for (int i = 0; i < 4; i += 1)
				{
					// Four result views are prebuilt; UpdateResultContainer adds more if a round
					// yields more results.
					_resultList.Add(CreateResultView(ResultGrid.transform));
				}

				_userData = UserService.UserData;
				_inited = true;
			}
			// Set on every call so the same panel can be reused for a different gacha.
			_userShopGacha = userShopGacha;

			// EventId 0 uses the normal transition skeleton and any other value the event one;
			// GenerateNewPattern uses the same test to pick the tile layout.
			switch (_userShopGacha.ShopGacha.EventId)
			{
				case 0:
					TileSuffleAnimator.Init("Animations/SkeletonData/UI/shop_gacha_transition_SkeletonData");
					break;
				default:
					TileSuffleAnimator.Init("Animations/SkeletonData/UI/shop_gacha_event_transition_SkeletonData");
					break;
			}
			// Must run after _userShopGacha is set, since it reads the gacha id, event id and
			// energy from it.
			GenerateNewPattern();

			// Cheat buttons are visible only in a debug build with cheats enabled in the
			// application details.
			CheatAddStepButton.gameObject.SetActive(Debug.isDebugBuild && ApplicationDetails.CurrentDetails.EnableCheat);
			CheatRefreshButton.gameObject.SetActive(Debug.isDebugBuild && ApplicationDetails.CurrentDetails.EnableCheat);

			// Keeps the video retry button in sync with the recover timer; the direct call applies
			// the current value straight away.
			AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.VideoRetryRecoverTime, OnVideoRetryRecoverTimeChanged));
			OnVideoRetryRecoverTimeChanged();

			RefreshLanguage();
		}

		/// <summary>
		/// The video retry is available only when the recover time is exactly 0; the button and its
		/// blocking overlay are swapped only when availability changes, while the timer text is
		/// refreshed on each call.
		/// </summary>
		public void OnVideoRetryRecoverTimeChanged()
		{
			bool available = (_userData.VideoRetryRecoverTime == 0);
			if (available && !VideoRetryButton.gameObject.activeSelf)
			{
				VideoRetryButton.gameObject.SetActive(true);
				VideoRetryBlock.SetActive(false);
			}
			else if (!available && VideoRetryButton.gameObject.activeSelf)
			{
				VideoRetryButton.gameObject.SetActive(false);
				VideoRetryBlock.SetActive(true);
			}
			VideoRetryRemainTimeText.text = Converters.UnitTimerText(_userData.VideoRetryRecoverTime);
		}

		/// <summary>
		/// Starts a new round: spends energy, resets steps, tiles and results, places ingredient 1,
		/// then ingredient 2, then bonuses and coins, and plays the shuffle animation. The order
		/// matters because each later placement only uses tiles the earlier ones left empty.
		/// </summary>
		public void GenerateNewPattern()
		{
			// Energy is spent on every call, including restarts and the cheat refresh.
			UserService.UseShopGachaEnergy(_userShopGacha);

			_doubleIngredientBuff = UserService.GetUserBuff(BuffType.DoubleIngredient).RemainTime > 0;
			_doubleShopGachaBonus = UserService.HasDoubleShopGachaBonus();

			// Reset mode: clears the retry flags and step counter and loads the step count for
			// this gacha.
			UpdateAttemptCount(true);

			foreach(var tileView in _tileViewList)
			{
				// Tiles are reset before anything is placed so CanAssignPattern and the bonus
				// placement see an empty board.
				tileView.ResetLayout(_userShopGacha.ShopGacha.EventId > 0);
			}
			_resultInfoList.Clear();
			foreach (var resultView in _resultList)
			{
				resultView.Init(null, false);
			}
			// The item grid stays invisible until FinishTileShuffleAnimation fades it in.
			ItemGrid.alpha = 0f;

			// Two ingredients to find; UpdateShopGachaBonus raises this for each bonus item.
			_remainItemCount = 2;
			_ingredientList = UserService.GetGachaIngredientList(_userShopGacha.ShopGachaId, ref _shopGachaConfigId);

			// Picks a top-left corner from which the pattern's width and height should fit on the
			// board; the board is still empty here, so ingredient 1 needs no collision check.
			int patternX = SecureRandom.Range(0, BOARD_SIZE - _ingredientList[0].Ingredient.PatternWidth);
			int patternY = SecureRandom.Range(0, BOARD_SIZE - _ingredientList[0].Ingredient.PatternHeight);

			// The pattern is a row-major string of PatternWidth columns; index walks the board in
			// step with it. Example: width 2, pattern "1101", corner x=1, y=2 gives index 11;
			// cells 11, 12 and then 17 get the ingredient, and 16 stays empty, for a count of 3.
			int index = patternX + patternY * BOARD_SIZE;
			int startIndex = index;
			_ingredient1PatternCount = 0;
			for(int i = 0; i < _ingredientList[0].Ingredient.Pattern.Length; i += 1)
			{
				if (_ingredientList[0].Ingredient.Pattern[i] == '1')
				{
					_ingredient1PatternCount += 1;
					_tileViewList[index].UpdateIngredientInfo(_ingredientList[0].Ingredient, _ingredientList[0].IngredientQuantity);
				}
				index += 1;
				// After PatternWidth cells the walk jumps to the same column one board row down,
				// e.g. from 13 back to 16 when starting at 11.
				if (index - startIndex == _ingredientList[0].Ingredient.PatternWidth)
				{
					startIndex += BOARD_SIZE;
					index = startIndex;
				}
			}
			// Slots up to the pattern count are shown as empty progress markers; the rest are
			// initialised as unused.
			for(int i = 0; i < _ingredient1ProgressList.Count; i += 1)
			{
				_ingredient1ProgressList[i].Init(i < _ingredient1PatternCount);
			}

			// Tries start positions in random order and takes the first one where the whole
			// pattern fits without overlapping ingredient 1.
			_randomList = _tileViewList.OrderBy(x => SecureRandom.value).ToList();
			_ingredient2PatternCount = 0;
			foreach(var randomTileView in _randomList)
			{
				// The shuffled list holds tile references, so the board index is recovered by
				// looking the tile up in _tileViewList.
				int randomTileIndex = _tileViewList.IndexOf(randomTileView);
				if (CanAssignPattern(randomTileIndex, _ingredientList[1].Ingredient))
				{
					index = randomTileIndex;
					startIndex = index;
					for (int i = 0; i < _ingredientList[1].Ingredient.Pattern.Length; i += 1)
					{
						if (_ingredientList[1].Ingredient.Pattern[i] == '1')
						{
							_ingredient2PatternCount += 1;
							_tileViewList[index].UpdateIngredientInfo(_ingredientList[1].Ingredient, _ingredientList[1].IngredientQuantity);
						}
						index += 1;
						if (index - startIndex == _ingredientList[1].Ingredient.PatternWidth)
						{
							startIndex += BOARD_SIZE;
							index = startIndex;
						}
					}
					break;
				}
			}
			// If no position fits, ingredient 2 has no tiles and no progress slots, but it still
			// counts toward _remainItemCount.
			if (_ingredient2PatternCount == 0)
			{
				Debug.LogWarning("can't assign pattern for ingredient 2, " + _ingredientList[1].Ingredient.Rarity + " " + _ingredientList[1].Ingredient.IngredientType);
			}
			for (int i = 0; i < _ingredient2ProgressList.Count; i += 1)
			{
				_ingredient2ProgressList[i].Init(i < _ingredient2PatternCount);
			}

			Ingredient1Background.sprite = ViewManager.UIAtlas.GetSprite("button_white");
			Ingredient1Frame.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame_bg");
			Ingredient1Icon.sprite = ViewManager.UIAtlas.GetSprite(_ingredientList[0].Ingredient.Icon);
			ViewManager.UpdateRarityText(Ingredient1RarityText, _ingredientList[0].Ingredient.Rarity);
			Ingredient1QuantityText.text = "x" + _ingredientList[0].IngredientQuantity.ToString();

			Ingredient2Background.sprite = ViewManager.UIAtlas.GetSprite("button_white");
			Ingredient2Frame.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame_bg");
			Ingredient2Icon.sprite = ViewManager.UIAtlas.GetSprite(_ingredientList[1].Ingredient.Icon);
			ViewManager.UpdateRarityText(Ingredient2RarityText, _ingredientList[1].Ingredient.Rarity);
			Ingredient2QuantityText.text = "x" + _ingredientList[1].IngredientQuantity.ToString();

			// Bonus items and coins are placed after both ingredients, because they only go on
			// tiles without an ingredient.
			UpdateShopGachaBonus();

			RetryContainer.SetActive(false);
			PatternContainer.SetActive(false);
			ResultContainer.SetActive(false);

			// Cleared so the hint logic in CheckShowHintAfterFlip can fire again in the new round.
			_currentHintIngredientType = string.Empty;

			StartCoroutine(PlayTileShuffleAnimation());
		}

		/// <summary>
		/// Blocks input, collapses the tiles to the container centre, and plays the transition
		/// whose end callback deals the tiles out. Once the intro tutorial is finished it waits 4.5
		/// seconds of real time in total before offering the opening hint.
		/// </summary>
		public IEnumerator PlayTileShuffleAnimation()
		{
			ViewManager.GameOverlayView.ShowBlocker();

			TileSuffleAnimator.gameObject.SetActive(true);
			// A near-instant scale tween is used as a short delay; its callback hides the
			// container and stacks each tile at the centre with unit scale, ready to fly out.
			TileViewContainer.DOScale(1f, 0.01f).OnComplete(() => 
			{
				TileViewContainer.gameObject.SetActive(false);
				foreach (var tileView in _tileViewList)
				{
					tileView.transform.localScale = Vector3.one;
					tileView.transform.localPosition = Vector3.zero;
				}
			}
			);

			// FinishTileShuffleAnimation runs when the Transition animation ends.
			TileSuffleAnimator.PlayAnimation("Transition", false, FinishTileShuffleAnimation, null);
			SoundManager.Play("SFX_card_transition_in");

			yield return new WaitForSecondsRealtime(2.5f);

			if (UserService.IsTutorialFinished("FinishDialog"))
			{
				yield return new WaitForSecondsRealtime(2f);
				CheckShowInitHint();
			}
		}

		/// <summary>
		/// Flies each tile from the centre to its grid slot with a slight overshoot, removes the
		/// overlay, and fades the item grid in after a 0.7 second delay.
		/// </summary>
		public void FinishTileShuffleAnimation()
		{
			SoundManager.Play("SFX_card_transition_out");

			TileSuffleAnimator.gameObject.SetActive(false);
			TileViewContainer.gameObject.SetActive(true);
			foreach (var tileView in _tileViewList)
			{
				Transform tileGridPosition = TileList[_tileViewList.IndexOf(tileView)];
				tileView.transform.DOMove(tileGridPosition.transform.position, 0.5f).SetEase(Ease.OutBack, 1f);
				tileView.transform.DOScale(tileGridPosition.transform.localScale, 0.5f);
			}

			ViewManager.GameOverlayView.HideOverlay();
			ItemGrid.DOFade(1f, 0.1f).SetDelay(0.7f);

			// Invoke calls by method name, so renaming CheckUpdateTutorial breaks this call
			// without a compile error.
			Invoke("CheckUpdateTutorial", 0.5f);
		}
		
		/// <summary>
		/// Starts the pattern hint tutorial only if it has neither started nor finished.
		/// </summary>
		private void CheckUpdateTutorial()
		{
			if (!UserService.IsTutorialStarted("PatternHintDialog") && !UserService.IsTutorialFinished("PatternHintDialog"))
			{
				UserService.CheckStartTutorial("PatternHintDialog");
			}
		}

		/// <summary>
		/// Clears both bonus slots and, once the intro tutorial is finished and a bonus exists for
		/// this gacha, puts each configured currency bonus on a random tile without an ingredient,
		/// bonus or reveal.
		/// </summary>
		public void UpdateShopGachaBonus()
		{
			_bonusItem1 = null;
			_bonusItem2 = null;
			BonusItem1Container.SetActive(false);
			BonusItem2Container.SetActive(false);

			// During the intro tutorial no bonuses or coins are placed at all, since this return
			// also skips UpdateBonusCoin.
			if (!UserService.IsTutorialFinished("FinishDialog")) return;

			var shopGachaBonus = UserService.GetShopGachaBonus(_userShopGacha.ShopGachaId);
			if (shopGachaBonus != null)
			{
				_randomList = _tileViewList.OrderBy(x => SecureRandom.value).ToList();

				// A bonus needs both a currency type and a positive amount; otherwise that slot
				// stays empty and does not add to _remainItemCount.
				if (!string.IsNullOrEmpty(shopGachaBonus.CurrencyType1) && shopGachaBonus.CurrencyAmount1 > 0)
				{
					_bonusItem1 = new GachaItemInfo() { CurrencyType = shopGachaBonus.CurrencyType1, CurrencyAmount = shopGachaBonus.CurrencyAmount1 };
					foreach(var randomTileView in _randomList)
					{
						if (randomTileView.Ingredient == null && randomTileView.BonusItem == null && !randomTileView.Shown)
						{
							randomTileView.UpdateShopGachaBonus(_bonusItem1);
							BonusItem1Container.SetActive(true);
							BonusItem1Background.sprite = ViewManager.UIAtlas.GetSprite("button_white");
							BonusItem1Frame.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame_bg");
							// Icon and label names are derived from the currency type, e.g. type
							// "Gem" reads sprite "icon_gem" and text key "GemText".
							BonusItem1Icon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _bonusItem1.CurrencyType.ToLower());
							BonusItem1Text.text = UserService.GetUIText(_bonusItem1.CurrencyType + "Text");
							BonusItem1AmountText.text = Converters.ShortenNumberText(_bonusItem1.CurrencyAmount);
							break;
						}
					}
					// Added once per configured bonus, outside the tile search.
					_remainItemCount += 1;
				}

				if (!string.IsNullOrEmpty(shopGachaBonus.CurrencyType2) && shopGachaBonus.CurrencyAmount2 > 0)
				{
					_bonusItem2 = new GachaItemInfo() { CurrencyType = shopGachaBonus.CurrencyType2, CurrencyAmount = shopGachaBonus.CurrencyAmount2 };
					foreach (var randomTileView in _randomList)
					{
						if (randomTileView.Ingredient == null && randomTileView.BonusItem == null && !randomTileView.Shown)
						{
							randomTileView.UpdateShopGachaBonus(_bonusItem2);
							BonusItem2Container.SetActive(true);
							BonusItem2Background.sprite = ViewManager.UIAtlas.GetSprite("button_white");
							BonusItem2Frame.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame_bg");
							BonusItem2Icon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + _bonusItem2.CurrencyType.ToLower());
							BonusItem2Text.text = UserService.GetUIText(_bonusItem2.CurrencyType + "Text");
							BonusItem2AmountText.text = Converters.ShortenNumberText(_bonusItem2.CurrencyAmount);
							break;
						}
					}
					_remainItemCount += 1;
				}
			}

			// Progress markers are shown only for bonus slots that hold an item.
			_bonusItem1Progress.Init(_bonusItem1 != null);
			_bonusItem2Progress.Init(_bonusItem2 != null);

			UpdateBonusCoin(shopGachaBonus);
		}

		/// <summary>
		/// Places BonusCoinAmount coins on up to BonusCoinCount random free tiles; fewer are placed
		/// if not enough tiles remain free.
		/// </summary>
		public void UpdateBonusCoin(ShopGachaBonus shopGachaBonus)
		{
			if (shopGachaBonus == null) return;

			int count = 0;
			_bonusCoin = 0;
			if (shopGachaBonus.BonusCoinCount > 0 && shopGachaBonus.BonusCoinAmount > 0)
			{
				_randomList = _tileViewList.OrderBy(x => SecureRandom.value).ToList();

				foreach (var randomTileView in _randomList)
				{
					// Coin tiles also skip tiles that already carry coins, so each coin lands on a
					// different tile.
					if (randomTileView.Ingredient == null && randomTileView.BonusItem == null && randomTileView.BonusCoin == 0 && !randomTileView.Shown)
					{
						randomTileView.UpdateBonusCoin(shopGachaBonus.BonusCoinAmount);
						count += 1;
						if (count == shopGachaBonus.BonusCoinCount)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks that the pattern's '1' cells fit on the board when its top-left corner is at
		/// targetIndex and none of them covers an ingredient. Example: width 3 allows columns 0 to
		/// 2, so index 8 (column 3) fails because 3 &gt; 5 - 3. The same test on targetIndex /
		/// BOARD_SIZE limits the row.
		/// </summary>
		public bool CanAssignPattern(int targetIndex, Ingredient ingredient)
		{
			if (targetIndex % BOARD_SIZE > BOARD_SIZE - ingredient.PatternWidth) return false;
			if (targetIndex / BOARD_SIZE > BOARD_SIZE - ingredient.PatternHeight) return false;
			int index = targetIndex;
			int startIndex = index;
			for(int i = 0; i < ingredient.Pattern.Length; i += 1)
			{
				// Cells marked '0' are skipped, so patterns may interlock as long as their '1'
				// cells do not overlap.
				if (ingredient.Pattern[i] == '1' && _tileViewList[index].Ingredient != null) return false;
				index += 1;
				if (index - startIndex == ingredient.PatternWidth)
				{
					startIndex += BOARD_SIZE;
					index = startIndex;
				}
			}
			return true;
		}

		/// <summary>
		/// True while the player can still act: steps remain and something is still hidden.
		/// </summary>
		public bool HasAttemptCountAndItem()
		{
			return _remainSteps > 0 && _remainItemCount > 0;
		}
		/// <summary>
		/// With reset, loads a fresh step count; without it, spends one step. Either way the
		/// counter is redrawn, in red at 3 steps or fewer.
		/// </summary>
		public void UpdateAttemptCount(bool reset = false)
		{
			if(reset)
			{
				_retried = false;
				_adsWatched = false;
				_usedSteps = 0;
				_remainSteps = UserService.GetShopGachaStep(_userShopGacha);
			}
			else
			{
				_usedSteps += 1;
				_remainSteps -= 1;
				// When one step is left and fewer than two rewards are found, the add-step
				// tutorial, if it starts now, grants 15 extra steps; it can fire only while that
				// tutorial has never started.
				if (_remainSteps == 1 && _resultInfoList.Count < 2 
					&& !UserService.IsTutorialStarted("AddStepDialog") 
					&& !UserService.IsTutorialFinished("AddStepDialog")
					&& UserService.CheckStartTutorial("AddStepDialog"))
				{
					_remainSteps += 15;
				}
				// The finish is delayed by one second; OnGameFinished is called by name through
				// Invoke.
				if (_remainSteps == 0)
				{
					Invoke("OnGameFinished", 1f);
				}
			}

			if (_remainSteps <= 3)
			{
				AttemptCountText.text = "<color=#FF0000>" + _remainSteps.ToString() + "</color>";
			}
			else
			{
				AttemptCountText.text = _remainSteps.ToString();
			}
		}

		/// <summary>
		/// Runs when steps reach 0. If everything was found the result popup is already showing, so
		/// nothing happens; otherwise the first end of a round after the intro tutorial offers a
		/// retry, and any later one shows the results.
		/// </summary>
		public void OnGameFinished()
		{
			if(_remainItemCount > 0)
			{
				if (!_retried && UserService.IsTutorialFinished("FinishDialog"))
				{
					StartCoroutine(ShowRetryAnimation());
				}
				else
				{
					StartCoroutine(ShowResultAnimation());
				}
			}
		}

		/// <summary>
		/// Counts the tiles of this ingredient that are still hidden, refreshes its progress, and
		/// when none remain grants and discovers the ingredient, doubled under the buff, e.g.
		/// quantity 3 becomes 6.
		/// </summary>
		public void CheckUnlockIngredient(Ingredient ingredient, int quantity)
		{
			int remainPatternCount = _tileViewList.Count(x => x.Ingredient == ingredient && !x.Shown);
			UpdateProgress(ingredient, remainPatternCount);
			if (remainPatternCount == 0)
			{
				_remainItemCount -= 1;
				UserService.EarnIngredient(ingredient.IngredientId, _doubleIngredientBuff ? quantity * 2 : quantity);
				UserService.DiscoverIngredient(ingredient.IngredientId);
				_resultInfoList.Add(new GachaItemInfo() { Ingredient = ingredient, IngredientQuantity = _doubleIngredientBuff ? quantity * 2 : quantity });
				// Finding the last item ends the round at once, even with steps left.
				if (_remainItemCount == 0)
				{
					StartCoroutine(ShowResultAnimation());
				}
			}
		}

		/// <summary>
		/// Fills one progress slot per revealed cell of the matching ingredient, e.g. a 4-cell
		/// pattern with 1 hidden fills slots 0 to 2, and switches its icon to the selected sprites
		/// once none remain. Ingredients are matched by reference.
		/// </summary>
		public void UpdateProgress(Ingredient ingredient, int remainPatternCount)
		{
			if (ingredient == _ingredientList[0].Ingredient)
			{
				for (int i = 0; i < _ingredient1PatternCount - remainPatternCount && i < _ingredient1ProgressList.Count; i += 1)
				{
					_ingredient1ProgressList[i].UpdateProgress(true);
				}
				Ingredient1Background.sprite = ViewManager.UIAtlas.GetSprite(remainPatternCount == 0 ? "button_select" : "button_white");
				Ingredient1Frame.sprite = ViewManager.UIAtlas.GetSprite(remainPatternCount == 0 ? "button_brown_frame_bg_select" : "button_brown_frame_bg");
			}
			else if (ingredient == _ingredientList[1].Ingredient)
			{
				for (int i = 0; i < _ingredient2PatternCount - remainPatternCount && i < _ingredient2ProgressList.Count; i += 1)
				{
					_ingredient2ProgressList[i].UpdateProgress(true);
				}
				Ingredient2Background.sprite = ViewManager.UIAtlas.GetSprite(remainPatternCount == 0 ? "button_select" : "button_white");
				Ingredient2Frame.sprite = ViewManager.UIAtlas.GetSprite(remainPatternCount == 0 ? "button_brown_frame_bg_select" : "button_brown_frame_bg");
			}
		}

		/// <summary>
		/// Highlights the slot of the found bonus, grants its currency (doubled under the shop
		/// gacha bonus), records it and counts down the items left, ending the round at 0.
		/// </summary>
		public void CheckUnlockShopGachaBonus(GachaItemInfo bonusItem)
		{
			if (_bonusItem1 == bonusItem)
			{
				BonusItem1Background.sprite = ViewManager.UIAtlas.GetSprite("button_select");
				BonusItem1Frame.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame_bg_select");
				_bonusItem1Progress.UpdateProgress(true);
			}
			else if (_bonusItem2 == bonusItem)
			{
				BonusItem2Background.sprite = ViewManager.UIAtlas.GetSprite("button_select");
				BonusItem2Frame.sprite = ViewManager.UIAtlas.GetSprite("button_brown_frame_bg_select");
				_bonusItem2Progress.UpdateProgress(true);
			}
			UserService.EarnCurrency(bonusItem.CurrencyType, _doubleShopGachaBonus ? bonusItem.CurrencyAmount * 2 : bonusItem.CurrencyAmount);
			_resultInfoList.Add(new GachaItemInfo() { CurrencyType = bonusItem.CurrencyType, CurrencyAmount = _doubleShopGachaBonus ? bonusItem.CurrencyAmount * 2 : bonusItem.CurrencyAmount });

			_remainItemCount -= 1;
			if (_remainItemCount == 0)
			{
				StartCoroutine(ShowResultAnimation());
			}
		}

		/// <summary>
		/// Coins are granted immediately and only summed here for the result list; they do not
		/// count toward _remainItemCount.
		/// </summary>
		public void CheckUpdateBonusCoin(int bonusCoin)
		{
			_bonusCoin += bonusCoin;
			UserService.EarnCoin(bonusCoin);
		}

		/// <summary>
		/// The index argument is not used; tiles are placed by order of creation.
		/// </summary>
		public ShopGachaTileView CreateTileView(int index)
		{
			var tileObject = Instantiate(TilePrefab, TileViewContainer.transform);
			var tileView = tileObject.GetComponent<ShopGachaTileView>();
			tileView.Init();
			return tileView;
		}
		public ShopGachaPatternView CreatePatternView(Transform parent)
		{
			var patternObject = Instantiate(PatternPrefab, parent);
			var patternView = patternObject.GetComponent<ShopGachaPatternView>();
			patternView.Init(null);
			return patternView;
		}
		public ShopGachaProgressView CreateProgressView(Transform parent)
		{
			var progressObject = Instantiate(ProgressPrefab, parent);
			var progressView = progressObject.GetComponent<ShopGachaProgressView>();
			progressView.Init(false);
			return progressView;
		}

		public ShopGachaResultView CreateResultView(Transform parent)
		{
			var resultObject = Instantiate(ResultPrefab, parent);
			var resultView = resultObject.GetComponent<ShopGachaResultView>();
			resultView.Init(null, false);
			return resultView;
		}
		
		/// <summary>
		/// Shows the pattern of the chosen ingredient, or a notice instead when the pattern must be
		/// discovered first and the user has not done so. Opening it finishes the pattern hint
		/// arrow tutorial if it is running.
		/// </summary>
		private void ShowPatternContainer(Ingredient ingredient)
		{
			if (UserService.IsTutorialStarted("PatternHintArrow"))
			{
				UserService.CheckFinishTutorial("PatternHintArrow");
			}

			var canShowPatternHint = UserService.GetUserIngredient(ingredient.IngredientId);
			if(ingredient.RequireDiscoverPattern && !canShowPatternHint.PatternDiscovered)
			{
				IngredientPatternContainer.SetActive(false);
				RequireDiscoverText.gameObject.SetActive(true);
			}
			else
			{
				IngredientPatternContainer.SetActive(true);
				RequireDiscoverText.gameObject.SetActive(false);

				// The grid wraps after PatternWidth cells, so the flat pattern string lays out as
				// its rows.
				PatternGrid.constraintCount = ingredient.PatternWidth;
				int index = 0;
				int startIndex = index;

				// The row stride here equals PatternWidth, so index always equals i; cells past
				// the pattern length are hidden.
				for(int i = 0; i < 16; i += 1)
				{
					if(i < ingredient.Pattern.Length)
					{
						_patternList[i].gameObject.SetActive(true);
						_patternList[index].Init(ingredient.Pattern[i] == '1' ? ingredient : null);
						index += 1;
						if (index - startIndex == ingredient.PatternWidth)
						{
							startIndex += ingredient.PatternWidth;
							index = startIndex;
						}
					}
					else
					{
						_patternList[i].gameObject.SetActive(false);
					}
				}

				IngredientNameText.text = UserService.GetOtherText("IngredientName", ingredient.IngredientId);

				// Patterns taller than three rows are drawn at 80% scale.
				PatternGrid.transform.localScale = Vector3.one * (ingredient.PatternHeight > 3 ? 0.8f : 1f);
			}
			PatternContainer.SetActive(true);
		}

		/// <summary>
		/// Fills in the retry cost and step count, fades a 60% black blocker in, and after 0.8
		/// seconds pops the content from 95% to 98% scale with overshoot and then settles it at
		/// 100%.
		/// </summary>
		private IEnumerator ShowRetryAnimation()
		{
			var duration = 0.2f;
			RetryContainer.SetActive(true);
			RetryBlocker.color = new Color(0f, 0f, 0f, 0f);
			RetryContent.SetActive(false);
			RetryAttemptCountText.text = string.Format(UserService.GetUIText("ShopGachaPanelText4"), _userShopGacha.ShopGacha.RetryStep);
			GemRetryButtonText.text = _userShopGacha.ShopGacha.RetryCurrencyAmount.ToString();
			RetryContent.transform.localScale = Vector3.one * 0.95f;

			RetryBlocker.DOColor(new Color(0f, 0f, 0f, 0.6f), 0.15f);
			yield return new WaitForSecondsRealtime(0.8f);

			RetryContent.gameObject.SetActive(true);
			// SetUpdate(true) runs the tween on unscaled time, matching the real-time waits.
			RetryContent.transform.DOScale(Vector3.one * 0.98f, duration)
				.SetEase(Ease.OutBack, 5f).SetUpdate(true);

			yield return new WaitForSecondsRealtime(duration);

			RetryContent.transform.DOScale(Vector3.one, duration / 2f)
				.SetEase(Ease.OutQuad).SetUpdate(true);
		}

		/// <summary>
		/// If items remain, reveals every hidden tile and waits 1.5 seconds; otherwise waits 1
		/// second. It then fills and pops the result panel and records tutorial and stats progress.
		/// </summary>
		private IEnumerator ShowResultAnimation()
		{
			if (_remainItemCount > 0)
			{
				foreach (var tileView in _tileViewList)
				{
					if(!tileView.Shown)
					{
						tileView.PlayShowAnimation();
					}
				}
				yield return new WaitForSecondsRealtime(1.5f);
			}
			else
			{
				yield return new WaitForSecondsRealtime(1f);
			}

			var duration = 0.2f;
			ResultContainer.SetActive(true);
			ResultBlocker.color = new Color(0f, 0f, 0f, 0f);
			ResultContent.SetActive(false);

			// Must run before the content is shown so the rows and continue state are already set.
			UpdateResultContainer();

			ResultContent.transform.localScale = Vector3.one * 0.95f;

			ResultBlocker.DOColor(new Color(0f, 0f, 0f, 0.6f), 0.15f);
			yield return new WaitForSecondsRealtime(0.5f);

			ResultContent.gameObject.SetActive(true);
			ResultContent.transform.DOScale(Vector3.one * 0.98f, duration)
				.SetEase(Ease.OutBack, 5f).SetUpdate(true);

			if (!UserService.IsTutorialFinished("AddStepDialog"))
			{
				UserService.CheckFinishTutorial("AddStepDialog");
			}
			if (!UserService.IsTutorialStarted("FinishShopDialog") && !UserService.IsTutorialFinished("FinishShopDialog"))
			{
				UserService.TrackStats("tutorial_shopgachastepcount", _usedSteps.ToString());
				UserService.CheckStartTutorial("FinishShopDialog");
			}

			// The stats key tells how the round ended: no retry, a retry after a played ad, or any
			// other retry, counted as gem; each records how many ingredients were found.
			if (!_retried)
			{
				UserService.TrackStats("shopgacha_{0}", _resultInfoList.Count(x => x.Ingredient != null).ToString(), _shopGachaConfigId.ToString());
			}
			else if (_adsWatched)
			{
				UserService.TrackStats("shopgacha_video_{0}", _resultInfoList.Count(x => x.Ingredient != null).ToString(), _shopGachaConfigId.ToString());
			}
			else
			{
				UserService.TrackStats("shopgacha_gem_{0}", _resultInfoList.Count(x => x.Ingredient != null).ToString(), _shopGachaConfigId.ToString());
			}

			yield return new WaitForSecondsRealtime(duration);

			ResultContent.transform.DOScale(Vector3.one, duration / 2f)
				.SetEase(Ease.OutQuad).SetUpdate(true);

			yield return new WaitForSecondsRealtime(duration / 2f);
		}

		/// <summary>
		/// Draws one row per granted result, adds result views beyond the prebuilt four if needed,
		/// and sets the title and continue area. The double marker follows the ingredient buff for
		/// ingredients and the shop bonus for currencies other than Coin; coins never show it.
		/// </summary>
		public void UpdateResultContainer()
		{
			int index = 0;

			// The coin total is appended here rather than when coins are found, so it always shows
			// as one row at the end.
			if (_bonusCoin > 0)
			{
				_resultInfoList.Add(new GachaItemInfo() { CurrencyType = "Coin", CurrencyAmount = _bonusCoin });
			}

			foreach(var resultInfo in _resultInfoList)
			{
				var doubleReward = false;
				if (resultInfo.Ingredient != null)
				{
					doubleReward = _doubleIngredientBuff;
				}
				else if(resultInfo.CurrencyType != "Coin")
				{
					doubleReward = _doubleShopGachaBonus;
				}
				if (index >= _resultList.Count)
				{
					_resultList.Add(CreateResultView(ResultGrid.transform));
				}
				_resultList[index].Init(resultInfo, doubleReward);
				index += 1;
			}
			// Finding both ingredients in one round counts toward an achievement.
			if(_resultInfoList.Count(x => x.Ingredient != null) == 2)
			{
				UserService.UpdateAchievementAmount(AchievementType.GachaBothIngredient, 1);
			}

			// With no rows, the grid is hidden and a no-items message is shown instead.
			if(index > 0)
			{
				ResultTitleText.text = UserService.GetUIText("ShopGachaPanelText5");
				ResultGrid.gameObject.SetActive(true);
				NoItemFoundText.gameObject.SetActive(false);
			}
			else
			{
				ResultTitleText.text = UserService.GetUIText("ShopGachaPanelText6");
				ResultGrid.gameObject.SetActive(false);
				NoItemFoundText.gameObject.SetActive(true);
			}

			//Continue
			EnergyText.text = _userShopGacha.Energy.ToString() + "/" + _userShopGacha.MaxEnergy.ToString();

			// Continuing is blocked first when no more ingredients can be earned and then when
			// this gacha has no energy left, each with its own message.
			if (!UserService.CanEarnIngredient())
			{
				ContinueContainer.SetActive(false);
				CannotContinueContainer.SetActive(true);
				CannotContinueText.text = UserService.GetUIText("ShopGachaPanelText10");
			}
			else if (_userShopGacha.Energy == 0)
			{
				ContinueContainer.SetActive(false);
				CannotContinueContainer.SetActive(true);
				CannotContinueText.text = UserService.GetUIText("ShopGachaPanelText11");
			}
			else
			{
				ContinueContainer.SetActive(true);
				CannotContinueContainer.SetActive(false);
			}
		}

		public void OnIngredient1ButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// Pattern previews are ignored once the round is over.
			if (_remainSteps == 0 || _remainItemCount == 0) return;
			ShowPatternContainer(_ingredientList[0].Ingredient);
		}
		public void OnIngredient2ButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if (_remainSteps == 0 || _remainItemCount == 0) return;
			ShowPatternContainer(_ingredientList[1].Ingredient);
		}
		public void OnClosePatternContainerClick()
		{
			SoundManager.PlayButtonGeneral();
			PatternContainer.gameObject.SetActive(false);
			// During the intro tutorial, closing the preview offers the opening hint again after 2
			// seconds.
			if (!UserService.IsTutorialFinished("FinishDialog"))
			{
				Invoke("CheckShowInitHint", 2f);
			}
		}

		/// <summary>
		/// Retry by video: the skip-video cheat grants the retry directly without setting
		/// _adsWatched, no available ad opens the no-ads panel, and otherwise one ad plays at a
		/// time.
		/// </summary>
		public void OnVideoRetryButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			if (UserService.CheatSkipVideo)
			{
				HandleAdsWatched();
			}
			else if (AdsService == null || !AdsService.HasAds(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey))
			{
				ViewManager.NoAdsPanelView.Show(true);
				ViewManager.NoAdsPanelView.Init();
			}
			else if (!_adsWatched)
			{
				UserService.TrackStats("shopgacha_addstep_video", "yes");
				_adsWatched = true;

				SoundManager.Pause();
				// Sound is paused for the ad and resumed in the callback whether or not it played.
				AdsService.PlayAd(ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey, (played) =>
				{

					SoundManager.Resume();

					if (played)
					{
						HandleAdsWatched();
					}
					else
					{
						// A failed or skipped ad frees the button so the player can try again.
						_adsWatched = false;
					}
				});
			}
		}

		/// <summary>
		/// Grants the retry steps and closes the offer; the counter text is set directly, so it
		/// does not turn red at low counts until the next step is spent.
		/// </summary>
		private void HandleAdsWatched()
		{
			UserService.UpdateAchievementAmount(AchievementType.WatchVideo);

			_retried = true;
			_remainSteps += _userShopGacha.ShopGacha.RetryStep;
			AttemptCountText.text = _remainSteps.ToString();
			RetryContainer.SetActive(false);

			// Starts the cooldown that OnVideoRetryRecoverTimeChanged watches, which hides the
			// video button until the time returns to 0.
			UserService.ResetVideoRetryRecoverTime();
		}

		public void OnGemRetryButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			// The lambda runs only if CheckCanSpendCurrency allows the spend; it then charges the
			// currency and grants the same steps as the video retry.
			ViewManager.CheckCanSpendCurrency(_userShopGacha.ShopGacha.RetryCurrencyType, _userShopGacha.ShopGacha.RetryCurrencyAmount,
			() =>
			{
				UserService.SpendCurrency(_userShopGacha.ShopGacha.RetryCurrencyType, _userShopGacha.ShopGacha.RetryCurrencyAmount);

				_retried = true;
				_remainSteps += _userShopGacha.ShopGacha.RetryStep;
				AttemptCountText.text = _remainSteps.ToString();
				RetryContainer.SetActive(false);
			});
		}

		/// <summary>
		/// Declining the retry records the refusal and goes straight to the results.
		/// </summary>
		public void OnCloseRetryButtonClick()
		{
			SoundManager.PlayButtonGeneral();

			UserService.TrackStats("shopgacha_addstep_video", "no");
			RetryContainer.gameObject.SetActive(false);
			StartCoroutine(ShowResultAnimation());
		}

		/// <summary>
		/// Closing this panel also closes the shop panel, then starts the pre-challenge tutorial if
		/// it has neither started nor finished.
		/// </summary>
		public override void Close()
		{
			base.Close();
			ViewManager.ShopPanelView.Close();
			if (!UserService.IsTutorialStarted("PreChallengeDialog") && !UserService.IsTutorialFinished("PreChallengeDialog"))
			{
				UserService.CheckStartTutorial("PreChallengeDialog");
			}
		}

		/// <summary>
		/// Result buttons do nothing until the intro tutorial is finished; confirm passes Close to
		/// the scene-switch overlay for the kitchen map.
		/// </summary>
		public void OnConfirmResultButtonClick()
		{
			if (UserService.IsTutorialFinished("FinishDialog"))
			{
				SoundManager.PlayButtonGeneral();
				ViewManager.GameOverlayView.ShowSwitchSceneOverlay(Close, MapType.Kitchen);
			}
		}
		public void OnRestartButtonClick()
		{
			if (UserService.IsTutorialFinished("FinishDialog"))
			{
				SoundManager.PlayButtonGeneral();
				ResultContainer.SetActive(false);
				StartCoroutine(RestartAnimation());
			}
		}
		/// <summary>
		/// Blocks input, fades the item grid, hides every tile, and shows the transition animator
		/// in its Idle state before GenerateNewPattern starts the next round, spending energy
		/// again.
		/// </summary>
		private IEnumerator RestartAnimation()
		{
			ViewManager.GameOverlayView.ShowBlocker();
			ItemGrid.DOFade(0f, 0.1f);
			yield return new WaitForSecondsRealtime(0.2f);
			foreach (var tileView in _tileViewList)
			{
				tileView.PlayHideAnimation();
			}
			yield return new WaitForSecondsRealtime(0.5f);

			TileSuffleAnimator.gameObject.SetActive(true);
			TileSuffleAnimator.PlayAnimation("Idle", false);
			GenerateNewPattern();
		}

		public void OnShowGachaGuideButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			StartCoroutine(ShowGachaGuide());
		}
		/// <summary>
		/// Same popup sequence as the retry panel, with a 0.4 second blocker fade.
		/// </summary>
		private IEnumerator ShowGachaGuide()
		{
			var duration = 0.2f;
			GachaGuideRarityText.text = UserService.GetOtherText("Rarity", 1);

			GachaGuideContainer.SetActive(true);
			GachaGuideBlocker.color = new Color(0f, 0f, 0f, 0f);
			GachaGuideContent.SetActive(false);
			GachaGuideContent.transform.localScale = Vector3.one * 0.95f;

			GachaGuideBlocker.DOColor(new Color(0f, 0f, 0f, 0.6f), 0.15f);
			yield return new WaitForSecondsRealtime(0.4f);

			GachaGuideContent.gameObject.SetActive(true);
			GachaGuideContent.transform.DOScale(Vector3.one * 0.98f, duration)
				.SetEase(Ease.OutBack, 5f).SetUpdate(true);

			yield return new WaitForSecondsRealtime(duration);

			GachaGuideContent.transform.DOScale(Vector3.one, duration / 2f)
				.SetEase(Ease.OutQuad).SetUpdate(true);
		}
		/// <summary>
		/// Closing the guide starts the pattern hint arrow tutorial, which ShowPatternContainer
		/// finishes when a pattern preview is opened.
		/// </summary>
		public void OnCloseGachaGuideButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			GachaGuideContainer.SetActive(false);
			if (!UserService.IsTutorialStarted("PatternHintArrow") && !UserService.IsTutorialFinished("PatternHintArrow"))
			{
				UserService.CheckStartTutorial("PatternHintArrow");
			}
		}

		/// <summary>
		/// Hints are limited to users whose diner level is below 4.
		/// </summary>
		private bool CanShowHint()
		{
			return UserService.UserData.DinerLevel < 4;
		}
		/// <summary>
		/// Before the first reveal, highlights one random ingredient tile from the centre 3x3
		/// block.
		/// </summary>
		private void CheckShowInitHint()
		{
			if(!CanShowHint())
			{
				return;
			}
			if (!_tileViewList.Any(x => x.Shown))
			{
				// Indices 6-8, 11-13 and 16-18 are rows 1 to 3, columns 1 to 3.
				var middleTiles = new List<ShopGachaTileView>
				{
					_tileViewList[6], _tileViewList[7], _tileViewList[8],
					_tileViewList[11], _tileViewList[12], _tileViewList[13],
					_tileViewList[16], _tileViewList[17], _tileViewList[18],
				};

				// First() throws InvalidOperationException if none of the nine centre tiles holds
				// an ingredient.
				var targetTileView = middleTiles.Where(x => x.Ingredient != null).OrderBy(x => SecureRandom.value).First();
				targetTileView.CheckShowHint();
			}
		}


		/// <summary>
		/// Ingredient type most recently hinted in this round, so each type is hinted at most once
		/// in a row.
		/// </summary>
		private string _currentHintIngredientType;
		/// <summary>
		/// After a reveal, clears all hints and, when the revealed tile's ingredient type differs
		/// from the last hinted one, exactly 3 of its tiles are still hidden and steps remain,
		/// highlights neighbours that fit that ingredient type. The target tile must hold an
		/// ingredient, since its type is read directly.
		/// </summary>
		public void CheckShowHintAfterFlip(ShopGachaTileView targetTileView)
		{
			if(!CanShowHint())
			{
				return;
			}
			foreach(var tileView in _tileViewList)
			{
				tileView.CheckHideHint();
			}
			if (targetTileView.Ingredient.IngredientType != _currentHintIngredientType)
			{
				int remainPatternCount = _tileViewList.Count(x => x.Ingredient == targetTileView.Ingredient && !x.Shown);
				if (_remainSteps > 0 && remainPatternCount == 3)
				{
					_currentHintIngredientType = targetTileView.Ingredient.IngredientType;

					switch (targetTileView.Ingredient.IngredientType)
					{
						// Meat hints the horizontal neighbours, only the inward one on an edge
						// column, e.g. index 10 hints 11 and index 12 hints 11 and 13.
						case "Meat":
							var index = _tileViewList.IndexOf(targetTileView);
							if (index % BOARD_SIZE == 0)
							{
								_tileViewList[index + 1].CheckShowHint();
							}
							else if (index % BOARD_SIZE == BOARD_SIZE - 1)
							{
								_tileViewList[index - 1].CheckShowHint();
							}
							else
							{
								_tileViewList[index + 1].CheckShowHint();
								_tileViewList[index - 1].CheckShowHint();
							}
							break;
						// FlourGrain hints diagonal neighbours: +6 down-right, -4 up-right, +4
						// down-left, -6 up-left, with bounds checks for the top and bottom rows;
						// edge columns hint only the two inward diagonals.
						case "FlourGrain":
							index = _tileViewList.IndexOf(targetTileView);
							if (index % BOARD_SIZE == 0)
							{
								if (index + BOARD_SIZE + 1 < _tileViewList.Count)
								{
									_tileViewList[index + BOARD_SIZE + 1].CheckShowHint();
								}
								if(index - (BOARD_SIZE - 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE - 1)].CheckShowHint();
								}
							}
							else if (index % BOARD_SIZE == BOARD_SIZE - 1)
							{
								if (index + (BOARD_SIZE - 1) < _tileViewList.Count)
								{
									_tileViewList[index + (BOARD_SIZE - 1)].CheckShowHint();
								}
								if (index - (BOARD_SIZE + 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE + 1)].CheckShowHint();
								}
							}
							else
							{
								// On the corners of the centre block (6, 8, 16, 18) the diagonal
								// pointing toward the board corner is skipped, e.g. index 6 does
								// not hint 0.
								if (index != 18 && index + BOARD_SIZE + 1 < _tileViewList.Count)
								{
									_tileViewList[index + BOARD_SIZE + 1].CheckShowHint();
								}
								if (index != 8 && index - (BOARD_SIZE - 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE - 1)].CheckShowHint();
								}
								if (index != 16 && index + (BOARD_SIZE - 1) < _tileViewList.Count)
								{
									_tileViewList[index + (BOARD_SIZE - 1)].CheckShowHint();
								}
								if (index != 6 && index - (BOARD_SIZE + 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE + 1)].CheckShowHint();
								}
							}
							break;
						// Vege uses the same diagonal offsets and edge handling as FlourGrain;
						// only the inner columns differ.
						case "Vege":
							index = _tileViewList.IndexOf(targetTileView);
							if (index % BOARD_SIZE == 0)
							{
								if (index + BOARD_SIZE + 1 < _tileViewList.Count)
								{
									_tileViewList[index + BOARD_SIZE + 1].CheckShowHint();
								}
								if (index - (BOARD_SIZE - 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE - 1)].CheckShowHint();
								}
							}
							else if (index % BOARD_SIZE == BOARD_SIZE - 1)
							{
								if (index + (BOARD_SIZE - 1) < _tileViewList.Count)
								{
									_tileViewList[index + (BOARD_SIZE - 1)].CheckShowHint();
								}
								if (index - (BOARD_SIZE + 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE + 1)].CheckShowHint();
								}
							}
							else
							{
								if (index + BOARD_SIZE + 1 < _tileViewList.Count)
								{
									_tileViewList[index + BOARD_SIZE + 1].CheckShowHint();
								}
								// Inner columns limit two diagonals by column: up-right only for
								// columns 1 and 2, down-left only for columns 2 and 3. Example:
								// index 13 (column 3) hints 19, 17 and 7 but not 9.
								if (index % BOARD_SIZE < BOARD_SIZE - 2 && index - (BOARD_SIZE - 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE - 1)].CheckShowHint();
								}
								if (index % BOARD_SIZE > 1 && index + (BOARD_SIZE - 1) < _tileViewList.Count)
								{
									_tileViewList[index + (BOARD_SIZE - 1)].CheckShowHint();
								}
								if (index - (BOARD_SIZE + 1) >= 0)
								{
									_tileViewList[index - (BOARD_SIZE + 1)].CheckShowHint();
								}
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Debug cheat: marks cheat use and adds one step without running the finish or colouring
		/// logic of UpdateAttemptCount.
		/// </summary>
		public void OnCheatAddStepButtonClick()
		{
			UserService.UpdateUsedCheat();
			_remainSteps += 1;
			AttemptCountText.text = _remainSteps.ToString();
		}

		/// <summary>
		/// Debug cheat: starts a fresh round, which spends energy like any new round.
		/// </summary>
		public void OnCheatRefreshButtonClick()
		{
			UserService.UpdateUsedCheat();
			GenerateNewPattern();
		}
	}
}
