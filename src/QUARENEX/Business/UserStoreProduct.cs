/*
 * Counts how many times the player has bought one store product, notifying listeners only when
 * PurchaseCount actually changes.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    public class UserStoreProduct : INotifyPropertyChanged
    {
        private int _PurchaseCount;

        public UserStoreProduct()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int StoreProductId { get; set; }
        /// <summary>
        /// Setting 1 over 0 stores the value and raises "PurchaseCount", while 1 over 1 is silent.
        /// </summary>
        public int PurchaseCount
        {
            get { return _PurchaseCount; }
            set
            {
                if (_PurchaseCount != value)
                {
                    _PurchaseCount = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "PurchaseCount", PropertyChanged);
                }
            }
        }
    }
}
