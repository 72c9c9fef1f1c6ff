/*
 * Maps a schedule_notification_text row that holds notification text in seven language columns.
 * The row is found by an indexed notification type and an indexed end diner level.
 */
using UnityEngine;
using SQLite;
using Melsatra.Data;

namespace QUARENEX.Models.DB
{
	[Table("schedule_notification_text")]
	public class ScheduleNotificationText : IDataAccessObject  {
        /// <summary>
        /// SQLite assigns this key when a row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("schedule_notification_text_id")]
        public int ScheduleNotificationTextId { get; set; }
        [Indexed, Column("schedule_notification_type")]
        public string ScheduleNotificationType { get; set; }
        /// <summary>
        /// Only an end level is stored here; the row has no start diner level column.
        /// </summary>
        [Indexed, Column("end_diner_level")]
        public int EndDinerLevel { get; set; }
        [Column("text_en")]
        public string TextEN { get; set; }
        [Column("text_zhtw")]
        public string TextZHTW { get; set; }
        [Column("text_zhcn")]
        public string TextZHCN { get; set; }
        [Column("text_jp")]
        public string TextJP { get; set; }
        [Column("text_kr")]
        public string TextKR { get; set; }
        [Column("text_fr")]
        public string TextFR { get; set; }
        [Column("text_th")]
        public string TextTH { get; set; }
    }
}
