/*
 * A plain holder of auto-properties with no logic or checks, so any field left unset stays zero,
 * false or null. Each From and To pair holds a value before and after the cook, so a change of FV,
 * rating or progress can be shown as a move between them.
 */
using QUARENEX.Business;

namespace QUARENEX.Services
{
    /// <summary>
    /// One cooked dish: the recipe it made and its rating progress bar before and after.
    /// </summary>
    public class GachaRecipeData
    {
        public UserRecipe UserRecipe { get; set; }
        public bool IsNew { get; set; }
        public bool IsShiny { get; set; }
        public bool EarnGemStep { get; set; }
        public int FromFV { get; set; }
        public int ToFV { get; set; }
        public int FromRating { get; set; }
        public int ToRating { get; set; }
        /// <summary>
        /// Each fraction is kept as two ints, so 3 of 5 is stored as 3 and 5, not as 0.6.
        /// </summary>
        public int FromNumerator { get; set; }
        public int FromDenominator { get; set; }
        public int ToNumerator { get; set; }
        public int ToDenominator { get; set; }
        public int RefundIngredientId { get; set; }
        public MagicPowderEffect MagicPowderEffect { get; set; }
        public UserChefChallengeRecipe UserChefChallengeRecipe { get; set; }
        public UserEventChallengeRecipe UserEventChallengeRecipe { get; set; }
        public int ChefChallengeRecipeProgress { get; set; }
    }
}
