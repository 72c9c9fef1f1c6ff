/*
 * String constants naming the two map types, Kitchen and Restaurant.
 */
namespace QUARENEX.Views {
    public class MapType {
        public const string Kitchen = "Kitchen";
        public const string Restaurant = "Restaurant";
    }
}
