/*
 * Maps the event_tag_pool table, listing tags available in an event and the diner level at which
 * each becomes available.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Same shape as EventRecipePool with TagId in place of RecipeId; EventId is indexed for
    /// per-event lookups.
    /// </summary>
    [Table("event_tag_pool")]
    public class EventTagPool : IDataAccessObject
    {
        /// <summary>
        /// 活動標籤池編號
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("event_tag_pool_id")]
        public int EventTagPoolId { get; set; }

        /// <summary>
        /// 活動編號
        /// </summary>
        [Indexed, Column("event_id")]
        public int EventId { get; set; }

        /// <summary>
        /// 標籤編號
        /// </summary>
        [Column("tag_id")]
        public int TagId { get; set; }

        /// <summary>
        /// 解鎖餐廳等級
        /// </summary>
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
    }
}
