/*
 * Names the four color choices that AnimatedBackgroundView maps to background and foreground
 * colors.
 */
namespace QUARENEX.Views
{
    public class ColorCode
    {
        public const string White = "White";
        public const string Blue = "Blue";
        public const string Purple = "Purple";
        public const string Yellow = "Yellow";
    }
}
