/*
 * Holds the state of one event seat: the event quest and guest in it, an action type string and an
 * int remaining time. The id and time setters notify only when the value changes, while ActionType
 * notifies on every write. Seat, Sequence, EventId, LastUpdateTime and the linked EventSeat and
 * EventQuest objects raise nothing.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    /// <summary>
    /// 用户获得的event seat
    /// </summary>
    public class UserEventSeat : INotifyPropertyChanged
    {
        private int _EventQuestId;
        private int _GuestId;
        private string _ActionType;
        private int _RemainTime;

        public UserEventSeat()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int Seat { get; set; }
        public int Sequence { get; set; }
        public int EventId { get; set; }
        public int EventQuestId
        {
            get { return _EventQuestId; }
            set
            {
                if (_EventQuestId != value)
                {
                    _EventQuestId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "EventQuestId", PropertyChanged);
                }
            }
        }
        public int GuestId
        {
            get { return _GuestId; }
            set
            {
                if (_GuestId != value)
                {
                    _GuestId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "GuestId", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// No equality guard, so writing the same action string again still raises "ActionType".
        /// </summary>
        public string ActionType
        {
            get { return _ActionType; }
            set
            {
                _ActionType = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "ActionType", PropertyChanged);
            }
        }
        /// <summary>
        /// Guarded: 30 over 30 is silent, while 29 over 30 stores the value and notifies.
        /// </summary>
        public int RemainTime
        {
            get { return _RemainTime; }
            set
            {
                if (_RemainTime != value)
                {
                    _RemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "RemainTime", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// For remain time
        /// </summary>
        /// <value>The last update time.</value>
        public float LastUpdateTime { get; set; }

        /// <summary>
        /// Set independently of EventId and EventQuestId. Reassigning EventQuestId leaves
        /// EventQuest as last assigned.
        /// </summary>
        public EventSeat EventSeat { get; set; }
        public EventQuest EventQuest { get; set; }
    }
}
