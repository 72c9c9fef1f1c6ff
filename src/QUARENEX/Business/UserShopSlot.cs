/*
 * Holds the player's state for one shop slot: whether it is unlocked, which ShopBuyConfig it
 * offers, whether that offer was bought, and a float price modifier. The value setters and the
 * ShopBuyConfig setter notify only when the new value differs from the stored one, while Slot and
 * the linked ShopSlot are plain. ShopBuyConfigId and ShopBuyConfig are set separately, so changing
 * the id leaves the object in place until a caller replaces it.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    public class UserShopSlot : INotifyPropertyChanged
    {
        private bool _IsUnlocked;
        private int _ShopBuyConfigId;
        private bool _Purchased;
        private float _PriceModifier;
        private ShopBuyConfig _ShopBuyConfig;

        public UserShopSlot()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int UserShopSlotId { get; set; }

        public int Slot { get; set; }

        public bool IsUnlocked
        {
            get { return _IsUnlocked; }
            set
            {
                if (_IsUnlocked != value)
                {
                    _IsUnlocked = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "IsUnlocked", PropertyChanged);
                }
            }
        }

        public int ShopBuyConfigId
        {
            get { return _ShopBuyConfigId; }
            set
            {
                if (_ShopBuyConfigId != value)
                {
                    _ShopBuyConfigId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ShopBuyConfigId", PropertyChanged);
                }
            }
        }

        public bool Purchased
        {
            get { return _Purchased; }
            set
            {
                if (_Purchased != value)
                {
                    _Purchased = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "IsPurchased", PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Compared with exact float !=, so 0.9f over 0.9f is silent, while any bit-level
        /// difference, even one from rounding, notifies.
        /// </summary>
        public float PriceModifier
        {
            get { return _PriceModifier; }
            set
            {
                if (_PriceModifier != value)
                {
                    _PriceModifier = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "PriceModifier", PropertyChanged);
                }
            }
        }

        /// <summary>
        /// RefPK
        /// </summary>
        public ShopSlot ShopSlot { get; set; }

        /// <summary>
        /// The guard uses !=, so assigning the instance already held is silent, while null over a
        /// config notifies.
        /// </summary>
        public ShopBuyConfig ShopBuyConfig
        {
            get { return _ShopBuyConfig; }

            set
            {
                if (_ShopBuyConfig != value)
                {
                    _ShopBuyConfig = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ShopBuyConfig", PropertyChanged);
                }
            }
        }



    }
}
