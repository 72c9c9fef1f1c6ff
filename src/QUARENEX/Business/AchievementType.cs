/*
 * Gives the achievement kinds as string constants whose names match their text, so code can name a
 * kind without spelling the string out each time. The class holds nothing else.
 */
namespace QUARENEX.Business
{
	/// <summary>
	/// Achievement kinds as strings; each must match Achievement.AchievementType in the data.
	/// </summary>
	public class AchievementType
	{
        /// <summary>
        /// The seven Decoration kinds share one prefix and differ only by the theme name that
        /// follows it.
        /// </summary>
        public const string DecorationAmerica = "DecorationAmerica";
        public const string DecorationChinese = "DecorationChinese";
        public const string DecorationFrance = "DecorationFrance";
        public const string DecorationHoliday = "DecorationHoliday";
        public const string DecorationItaly = "DecorationItaly";
        public const string DecorationJapan = "DecorationJapan";
        public const string DecorationUK = "DecorationUK";
        public const string GachaBothIngredient = "GachaBothIngredient";
        public const string PlayerCustomization = "PlayerCustomization";
        public const string WatchVideo = "WatchVideo";
    }
}
