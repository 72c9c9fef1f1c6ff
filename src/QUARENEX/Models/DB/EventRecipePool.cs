/*
 * Maps the event_recipe_pool table, listing which recipes belong to an event and from which diner
 * level each unlocks.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Rows are looked up by the indexed EventId; an event may list many recipes, each as its own
    /// row.
    /// </summary>
    [Table("event_recipe_pool")]
    public class EventRecipePool : IDataAccessObject
    {
        /// <summary>
        /// 活動食譜池編號
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("event_recipe_pool_id")]
        public int EventRecipePoolId { get; set; }

        /// <summary>
        /// 活動編號
        /// </summary>
        [Indexed, Column("event_id")]
        public int EventId { get; set; }

        /// <summary>
        /// 食譜編號
        /// </summary>
        [Column("recipe_id")]
        public int RecipeId { get; set; }

        /// <summary>
        /// 解鎖餐廳等級
        /// </summary>
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
    }
}
