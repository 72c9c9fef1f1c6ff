/*
 * Holds the player's state for one starter pack offer: its config id, an action type with an int
 * remaining time, purchase and auto-popup flags, and the linked StoreProduct.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    public class UserStarterPack : INotifyPropertyChanged
    {
        private string _ActionType;
        private int _ActionRemainTime;

        public UserStarterPack()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int UserStarterPackId { get; set; }
        public int StarterPackConfigId { get; set; }
        public string ActionType
        {
            get { return _ActionType; }
            set
            {
                // String != compares contents, so assigning an equal string built elsewhere raises
                // nothing.
                if (_ActionType != value)
                {
                    _ActionType = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ActionType", PropertyChanged);
                }
            }
        }
        public int ActionRemainTime
        {
            get { return _ActionRemainTime; }
            set
            {
                if (_ActionRemainTime != value)
                {
                    _ActionRemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ActionRemainTime", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Purchased and AutoPopupShown are auto-properties, so setting them notifies no listener.
        /// </summary>
        public bool Purchased { get; set; }
        public bool AutoPopupShown { get; set; }

        /// <summary>
        /// For action remain time
        /// </summary>
        /// <value>The last update time.</value>
        public float LastUpdateTime { get; set; }

        /// <summary>
        /// A plain link that is not resolved from StarterPackConfigId here.
        /// </summary>
        public StoreProduct StoreProduct { get; set; }
    }
}
