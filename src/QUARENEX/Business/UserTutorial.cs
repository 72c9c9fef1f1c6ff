/*
 * Describes tutorial progress for a user: a UserTutorial record carries a tutorial name, a
 * required tutorial name, an action type and a Recorded flag, and it notifies listeners when the
 * action type changes. TutorialActionType and Tutorial hold the string values used for action
 * types and tutorial names.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
	public class UserTutorial : INotifyPropertyChanged
	{
		public int UserTutorialId { get; set; }
		public string TutorialName { get; set; }
		public string RequireTutorialName { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		private string _ActionType;
		/// <summary>
		/// The setter returns early when the new value equals the current one, so PropertyChanged
		/// fires only on a real change. Strings compare by value, so setting "Started" twice raises
		/// the event once, and null followed by null raises nothing.
		/// </summary>
		public string ActionType
		{
			get
			{
				return _ActionType;
			}

			set
			{
				if(_ActionType == value)
				{
					return;
				}
				_ActionType = value;
				this.RaisePropertyChanged("ActionType", PropertyChanged);
			}
		}

		/// <summary>
		/// A plain auto-property, so changing Recorded raises no PropertyChanged event even though
		/// the class implements INotifyPropertyChanged.
		/// </summary>
		public bool Recorded { get; set;}
	}

	/// <summary>
	/// ActionType is typed as string, so nothing limits it to these three constants.
	/// </summary>
	public class TutorialActionType
	{
		public const string None = "None";
		public const string Started = "Started";
		public const string Finished = "Finished";
	}

	/// <summary>
	/// Each constant's value is the same text as its own identifier.
	/// </summary>
	public class Tutorial
	{
		public const string IntroDialog = "IntroDialog";
		public const string IntroDialog2 = "IntroDialog2";
		public const string BubbleCookArrow = "BubbleCookArrow";
		public const string SelectIngredient1Arrow = "SelectIngredient1Arrow";
		public const string SelectIngredient2Arrow = "SelectIngredient2Arrow";
		public const string StartCookArrow = "StartCookArrow";
		public const string RushCookDialog = "RushCookDialog";
		public const string BubbleRushArrow = "BubbleRushArrow";
		public const string BubbleCollectArrow = "BubbleCollectArrow";
		public const string PreShopDialog = "PreShopDialog";
		public const string ShopButtonArrow = "ShopButtonArrow";
		public const string ShopKeeperDialog = "ShopKeeperDialog";
		public const string NormalGachaArrow = "NormalGachaArrow";
		public const string PatternHintDialog = "PatternHintDialog";
		public const string PatternHintArrow = "PatternHintArrow";
		public const string AddStepDialog= "AddStepDialog";
		public const string FinishShopDialog = "FinishShopDialog";
		public const string PreChallengeDialog = "PreChallengeDialog";
		public const string ChallengeButtonArrow = "ChallengeButtonArrow";
		public const string FinishDialog = "FinishDialog";
		public const string MagicPowderDialog = "MagicPowderDialog";
		public const string AddMagicPowderArrow = "AddMagicPowderArrow";
		public const string ToolIntroDialog = "ToolIntroDialog";
		public const string ToolUpgradeButtonArrow = "ToolUpgradeButtonArrow";
		public const string ToolTypeButtonArrow = "ToolTypeButtonArrow";
		public const string ToolElementArrow = "ToolElementArrow";
		public const string ToolConfirmBuyArrow = "ToolConfirmBuyArrow";
		public const string ToolFinishDialog = "ToolFinishDialog";
		public const string GachaRecipeInfoDialog = "GachaRecipeInfoDialog";
		public const string GachaRecipeInfoButtonArrow = "GachaRecipeInfoButtonArrow";
		public const string EventGuidePanel = "EventGuidePanel";

	}
}
