/*
 * Maps the event_sequence table, giving a play order and difficulty for each seat and festival
 * type.
 */
using Melsatra.Data;
using SQLite;

namespace QUARENEX.Models.DB
{
    /// <summary>
    /// Seat, festival type and sequence each have their own single-column index rather than one
    /// combined index; the primary key is assigned on insert.
    /// </summary>
    [Table("event_sequence")]
    public class EventSequence : IDataAccessObject
    {
        /// <summary>
        /// 劇情編號
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("event_sequence_id")]
        public int EventSequenceId { get; set; }

        /// <summary>
        /// 餐位編號
        /// </summary>
        [Indexed, Column("seat")]
        public int Seat { get; set; }

        /// <summary>
        /// 面板序
        /// </summary>
        [Indexed, Column("festival_type")]
        public int FestivalType { get; set; }

        /// <summary>
        /// 播放順序
        /// </summary>
        [Indexed, Column("sequence")]
        public int Sequence { get; set; }

        /// <summary>
        /// 難度
        /// </summary>
        [Column("difficulty")]
        public int Difficulty { get; set; }
    }
}
