using System.Collections.Generic;
using QUARENEX.Business;

namespace QUARENEX.Services
{
    /// <summary>
    /// One food quiz: its config, the two tags asked for and, per question, the dishes offered
    /// (the right one first). A struct, as its builder starts from default(FoodQuizQuestionData).
    /// </summary>
    public struct FoodQuizQuestionData
    {
        public FoodQuizConfig FoodQuizConfig;
        public List<Tag> TagList;
        public List<List<UserRecipe>> RecipeList;
    }
}
