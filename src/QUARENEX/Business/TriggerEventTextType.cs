/*
 * Text key strings for trigger events, each equal to its name. There are 17 in all: TitleText,
 * four for Intro (bubble, description, yes, no), a bubble and description for each of the two
 * Transition scenes, and a bubble and description for each of the four Result scenes.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventTextType
	{
        public const string TitleText = "TitleText";
        public const string IntroBubbleText = "IntroBubbleText";
        public const string IntroDescriptionText = "IntroDescriptionText";
        public const string IntroYesText = "IntroYesText";
        public const string IntroNoText = "IntroNoText";
        public const string TransitionYesBubbleText = "TransitionYesBubbleText";
        public const string TransitionYesDescriptionText = "TransitionYesDescriptionText";
        public const string TransitionNoBubbleText = "TransitionNoBubbleText";
        public const string TransitionNoDescriptionText = "TransitionNoDescriptionText";
        /// <summary>
        /// Result keys are built as Result plus an option type plus BubbleText or DescriptionText,
        /// so a new option type would need two new keys here.
        /// </summary>
        public const string ResultYes1BubbleText = "ResultYes1BubbleText";
        public const string ResultYes1DescriptionText = "ResultYes1DescriptionText";
        public const string ResultYes2BubbleText = "ResultYes2BubbleText";
        public const string ResultYes2DescriptionText = "ResultYes2DescriptionText";
        public const string ResultYesRewardBubbleText = "ResultYesRewardBubbleText";
        public const string ResultYesRewardDescriptionText = "ResultYesRewardDescriptionText";
        public const string ResultNoBubbleText = "ResultNoBubbleText";
        public const string ResultNoDescriptionText = "ResultNoDescriptionText";
	}
}
