/*
 * Holds a count for one trigger event. TriggerCount notifies only when it changes, and the
 * TriggerEvent definition is linked beside it.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    /// <summary>
    /// 用户获得的trigger event
    /// </summary>
    public class UserTriggerEvent : INotifyPropertyChanged
    {
        private int _TriggerCount;

        public UserTriggerEvent()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int TriggerEventId { get; set; }
        /// <summary>
        /// Setting 4 over 3 stores the value and raises "TriggerCount", while 4 over 4 is silent.
        /// </summary>
        public int TriggerCount
        {
            get { return _TriggerCount; }
            set
            {
                if (_TriggerCount != value)
                {
                    _TriggerCount = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "TriggerCount", PropertyChanged);
                }
            }
        }

        /// <summary>
        /// RefPK
        /// </summary>
        public TriggerEvent TriggerEvent { get; set; }
    }
}
