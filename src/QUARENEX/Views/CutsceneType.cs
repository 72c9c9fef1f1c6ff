/*
 * String constants naming the three cutscene types, for comparing type strings.
 */
namespace QUARENEX.Views {
    public class CutsceneType {
        public const string TriggerEvent = "TriggerEvent";
        public const string FoodQuiz = "FoodQuiz";
        public const string ChefChallenge = "ChefChallenge";
    }
}
