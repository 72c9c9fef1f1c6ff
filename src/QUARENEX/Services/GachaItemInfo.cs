/*
 * Holds an ingredient with its quantity and a currency type with an amount.
 */
using QUARENEX.Business;

namespace QUARENEX.Services
{
    public class GachaItemInfo
    {
        public Ingredient Ingredient;
        public int IngredientQuantity;
        public string CurrencyType;
        public int CurrencyAmount;
    }
}
