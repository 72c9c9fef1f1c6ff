/*
 * Maps the event_seat table: one row per seat number, keyed by seat, with the diner level that
 * unlocks it.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    [Table("event_seat")]
    public class EventSeat : IDataAccessObject
    {
        /// <summary>
        /// 餐位編號
        /// </summary>
        [PrimaryKey, Column("seat")]
        public int Seat { get; set; }

        /// <summary>
        /// 解鎖餐廳等級
        /// </summary>
        [Column("unlock_diner_level")]
        public int UnlockDinerLevel { get; set; }
    }
}
