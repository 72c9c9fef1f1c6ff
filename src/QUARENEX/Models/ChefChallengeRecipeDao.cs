/*
 * Loads the full chef challenge recipe table through the shared connection and turns each row into
 * a business ChefChallengeRecipe, field for field.
 */
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Business;
using Melsatra.Data;

namespace QUARENEX.Models
{
    public static class ChefChallengeRecipeDao
    {
        public static IEnumerable<ChefChallengeRecipe> GetAll()
        {
            var chefChallengeRecipes = IDataAccessObjectExtensionMethods.Connection.Table<DB.ChefChallengeRecipe>().ToList();
            // The table is read once here; the Select is lazy, so iterating the result twice maps
            // the list twice and yields distinct objects.
            return chefChallengeRecipes.Select(Map);
        }

        private static ChefChallengeRecipe Map(DB.ChefChallengeRecipe record)
        {
            return new Business.ChefChallengeRecipe
            {
                ChefChallengeRecipeId = record.ChefChallengeRecipeId,
                DinerLevel = record.DinerLevel,
                Slot = record.Slot,
                ChefChallengeType = record.ChefChallengeType,
                ToolType = record.ToolType,
                ReferenceId = record.ReferenceId,
                Rating = record.Rating,
                CutsceneOrder = record.CutsceneOrder
            };
        }
    }
}
