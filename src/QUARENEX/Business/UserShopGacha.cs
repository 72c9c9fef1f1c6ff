/*
 * Holds the player's energy for one shop gacha. Energy and the int EnergyRefreshRemainTime notify
 * only on change, while the float LastUpdateTime and MaxEnergy raise nothing.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    /// <summary>
    /// 用户获得的shop gacha
    /// </summary>
    public class UserShopGacha : INotifyPropertyChanged
    {
        private int _Energy;
        private int _EnergyRefreshRemainTime;

        public UserShopGacha()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int ShopGachaId { get; set; }
        /// <summary>
        /// There is no clamp against MaxEnergy, so a value above it is stored and notified as
        /// given.
        /// </summary>
        public int Energy
        {
            get { return _Energy; }
            set
            {
                if (_Energy != value)
                {
                    _Energy = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "Energy", PropertyChanged);
                }
            }
        }
        public int EnergyRefreshRemainTime
        {
            get { return _EnergyRefreshRemainTime; }
            set
            {
                if (_EnergyRefreshRemainTime != value)
                {
                    _EnergyRefreshRemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "EnergyRefreshRemainTime", PropertyChanged);
                }
            }
        }

        /// <summary>
        /// For energy refresh remain time
        /// </summary>
        /// <value>The last update time.</value>
        public float LastUpdateTime { get; set; }

        public ShopGacha ShopGacha { get; set; }
        /// <summary>
        /// A plain property set separately from the ShopGacha link; changing it does not alter
        /// Energy.
        /// </summary>
        public int MaxEnergy { get; set; }
    }
}
