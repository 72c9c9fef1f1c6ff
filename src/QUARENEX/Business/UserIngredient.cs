/*
 * Holds the player's stock of one ingredient. Quantity and IsNew are guarded and notify only on an
 * actual change, while PatternDiscovered and the linked Ingredient definition are plain
 * properties.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    /// <summary>
    /// 用户获得的ingredient
    /// </summary>
    public class UserIngredient : INotifyPropertyChanged
    {
        private int _Quantity;
        private bool _IsNew;

        public UserIngredient()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int IngredientId { get; set; }
        /// <summary>
        /// Setting 3 over 3 raises nothing, while 2 over 3 stores the value and raises "Quantity".
        /// There is no range check, so a negative count is stored as given.
        /// </summary>
        public int Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity != value)
                {
                    _Quantity = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "Quantity", PropertyChanged);
                }
            }
        }
        public bool IsNew
        {
            get { return _IsNew; }
            set
            {
                if (_IsNew != value)
                {
                    _IsNew = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "IsNew", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Auto-property, so changes here notify no listener.
        /// </summary>
        public bool PatternDiscovered { get; set; }

        /// <summary>
        /// RefPK
        /// </summary>
        public Ingredient Ingredient { get; set; }
    }
}
