/*
 * Defines seven language codes as string constants so callers store and compare the same
 * spellings.
 */
namespace QUARENEX.Business
{
    public class Language
    {
        public const string EN = "EN";
        public const string zhTW = "zhTW";
        public const string zhCN = "zhCN";
        public const string JP = "JP";
        public const string KR = "KR";
        public const string FR = "FR";
        public const string TH = "TH";
    }
}
