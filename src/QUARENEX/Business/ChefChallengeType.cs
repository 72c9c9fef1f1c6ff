/*
 * Groups string constants that name the kinds of chef challenge, with no state or behavior.
 */
namespace QUARENEX.Business
{
    public class ChefChallengeType
    {
        /// <summary>
        /// Because these are const fields, their values are copied into calling code at compile
        /// time.
        /// </summary>
        public const string NewDish = "NewDish";
        public const string ShinyDish = "ShinyDish";
        public const string MagicPowderDish = "MagicPowderDish";
        public const string SpecificDish = "SpecificDish";
        public const string RandomOwnedDish = "RandomOwnedDish";
        public const string Dish = "Dish";
    }
}
