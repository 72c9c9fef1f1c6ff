/*
 * Holds string keys for kinds of text, each constant spelled exactly as its own name, so a stored
 * type string can be matched with ordinary string equality. The class carries only compile-time
 * constants and no instance state. Unlike most types beside it, it has no Serializable attribute.
 */
namespace QUARENEX.Business
{
	public class OtherTextType
	{
        /// <summary>
        /// Being const, each value is copied into the code that uses it when that code is compiled,
        /// so changing a value needs every user rebuilt.
        /// </summary>
        public const string ChefTitle = "ChefTitle";

        /// <summary>
        /// Six keys share the ChefChallenge prefix; the bubble texts are numbered 1 and 2 as
        /// separate keys, so a third bubble needs a new constant.
        /// </summary>
        public const string ChefChallengeTitle = "ChefChallengeTitle";
        public const string ChefChallengeIntroBubble = "ChefChallengeIntroBubble";
        public const string ChefChallengeDescriptionText = "ChefChallengeDescriptionText";
        public const string ChefChallengeFinishText = "ChefChallengeFinishText";
        public const string ChefChallengeBubbleText1 = "ChefChallengeBubbleText1";
        public const string ChefChallengeBubbleText2 = "ChefChallengeBubbleText2";

        /// <summary>
        /// From here on each key names a text for one kind of item (ingredient, tool, booster, NPC,
        /// buff and so on), pairing Name with Description where both exist.
        /// </summary>
        public const string IngredientName = "IngredientName";
        public const string Rarity = "Rarity";
        public const string TagName = "TagName";
        public const string PlayerSkillName = "PlayerSkillName";
        public const string PlayerSkillDescription = "PlayerSkillDescription";
        public const string ToolName = "ToolName";
        public const string ToolDescription = "ToolDescription";
        public const string CustomizationName = "CustomizationName";
        public const string CustomizationDescription = "CustomizationDescription";
        public const string AchievementDescription = "AchievementDescription";
        public const string StoreProductName = "StoreProductName";
        public const string StoreProductDescription = "StoreProductDescription";
        public const string BoosterName = "BoosterName";
        public const string BoosterDescription = "BoosterDescription";
        public const string NpcName = "NpcName";
        public const string BuffName = "BuffName";
        public const string BuffDescription = "BuffDescription";
        /// <summary>
        /// The three FoodQuizCorrect keys split a result into None, Some and All, with no key for a
        /// particular count.
        /// </summary>
        public const string FoodQuizQuestion = "FoodQuizQuestion";
        public const string FoodQuizCorrectNone = "FoodQuizCorrectNone";
        public const string FoodQuizCorrectSome = "FoodQuizCorrectSome";
        public const string FoodQuizCorrectAll = "FoodQuizCorrectAll";
        public const string EventName = "EventName";
        public const string EventPackTitle = "EventPackTitle";
        public const string EventTitleText = "EventTitleText";
    }
}
