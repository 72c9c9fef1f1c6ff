/*
 * Converts recipe records between business objects and database rows, caching rows in a static
 * dictionary keyed by RecipeId. GetAll reloads the table and replaces the cache. Create adds a new
 * row to the cache, Save pushes the mapped row, and Remove deletes the row and its cache entry.
 * Both Map overloads copy the same ten fields, so a field added to one must be added to the other.
 */
using System.Linq;
using System.Collections.Generic;
using QUARENEX.Models.DB;
using Melsatra.Data;
using Business = QUARENEX.Business;

namespace QUARENEX.Models
{
    public static class UserRecipeDao
    {
        private static Dictionary<int, UserRecipe> _dbObjectDictionary = new Dictionary<int, UserRecipe>();

        static UserRecipe Map(Business.UserRecipe record)
        {
            // A cached RecipeId has all ten fields of its row overwritten, including GachaCount
            // and GemStep, before the row is used.
            UserRecipe dbObject = (_dbObjectDictionary.ContainsKey(record.RecipeId)) ? _dbObjectDictionary[record.RecipeId] : new UserRecipe ();
            dbObject.RecipeId = record.RecipeId;
            dbObject.FV = record.FV;
            dbObject.GachaCount = record.GachaCount;
            dbObject.RecipePoolGachaCount = record.RecipePoolGachaCount;
            dbObject.Rating = record.Rating;
            dbObject.ShowHint = record.ShowHint;
            dbObject.IsUnlocked = record.IsUnlocked;
            dbObject.ShinyDiscovered = record.ShinyDiscovered;
            dbObject.IsNew = record.IsNew;
            dbObject.GemStep = record.GemStep;
            return dbObject;
        }

        static Business.UserRecipe Map(UserRecipe record)
        {
            return new Business.UserRecipe
            {
                RecipeId = record.RecipeId,
                FV = record.FV,
                GachaCount = record.GachaCount,
                RecipePoolGachaCount = record.RecipePoolGachaCount,
                Rating = record.Rating,
                ShowHint = record.ShowHint,
                IsUnlocked = record.IsUnlocked,
                ShinyDiscovered = record.ShinyDiscovered,
                IsNew = record.IsNew,
                GemStep = record.GemStep,
            };
        }

        public static IEnumerable<Business.UserRecipe> GetAll() {
            var records = IDataAccessObjectExtensionMethods.Connection.Table<UserRecipe>().ToList();
            // ToDictionary throws ArgumentException on duplicate RecipeId rows.
            _dbObjectDictionary = records.ToDictionary(x => x.RecipeId, x => x);
            return records.Select(Map);
        }


        public static void Create(this Business.UserRecipe record) {
            var dbObject = Map(record);
            dbObject.Create();
            _dbObjectDictionary.Add(dbObject.RecipeId, dbObject);
            // Copies back whatever RecipeId the row holds after Create.
            record.RecipeId = dbObject.RecipeId;
        }
        
        public static void Save(this Business.UserRecipe record) {
            Map(record).Save();
        }
        
        public static void Remove(this Business.UserRecipe record) {
            Map(record).Remove();
            // A missing key is ignored here, since Dictionary.Remove just returns false.
            _dbObjectDictionary.Remove(record.RecipeId);
        }
    }    
}
