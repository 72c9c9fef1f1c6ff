/*
 * Binds one menu slot to a recipe id, a shiny flag and a Recipe object. Each setter writes its
 * field and raises on every assignment with no equality check.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    public class UserMenuSlot : INotifyPropertyChanged
    {
        private int _RecipeId;
        private bool _Shiny;
        private Recipe _Recipe;

        public UserMenuSlot()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int Slot { get; set; }
        public int RecipeId
        {
            get { return _RecipeId; }
            set
            {
                _RecipeId = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "RecipeId", PropertyChanged);
            }
        }
        public bool Shiny
        {
            get { return _Shiny; }
            set
            {
                _Shiny = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "IsShiny", PropertyChanged);
            }
        }
        /// <summary>
        /// Not looked up from RecipeId here; callers assign both, and each assignment raises its
        /// own notification.
        /// </summary>
        public Recipe Recipe
        {
            get { return _Recipe; }
            set
            {
                _Recipe = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "Recipe", PropertyChanged);
            }
        }
    }
}
