/*
 * Maps the event_pack_config table, linking an event to a store product and a starter pack config
 * id.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// EventId is indexed but not unique, so one event can have several rows; the id column is
    /// assigned by the database on insert.
    /// </summary>
    [Table("event_pack_config")]
    public class EventPackConfig : IDataAccessObject
    {
        /// <summary>
        /// 活動禮包編號
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("event_pack_config_id")]
        public int EventPackConfigId { get; set; }

        /// <summary>
        /// 活動編號
        /// </summary>
        [Indexed, Column("event_id")]
        public int EventId { get; set; }

        /// <summary>
        /// 商店編號
        /// </summary>
        [Column("store_product_id")]
        public int StoreProductId { get; set; }

        /// <summary>
        /// 該階段活動禮包編號
        /// </summary>
        [Column("current_starter_pack_config_id")]
        public int CurrentStarterPackConfigId { get; set; }
    }
}
