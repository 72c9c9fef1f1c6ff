/*
 * Scene kind strings: Intro, two Transition scenes (Yes, No) and four Result scenes that match the
 * four TriggerEventOptionType values.
 */
namespace QUARENEX.Business
{
	[System.Serializable]
	public class TriggerEventSceneType
	{
        public const string Intro = "Intro";
        public const string TransitionYes = "TransitionYes";
        public const string TransitionNo = "TransitionNo";
        public const string ResultYes1 = "ResultYes1";
        public const string ResultYes2 = "ResultYes2";
        public const string ResultYesReward = "ResultYesReward";
        public const string ResultNo = "ResultNo";
    }
}
