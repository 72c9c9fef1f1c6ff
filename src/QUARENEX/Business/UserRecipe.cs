/*
 * Holds the player's progress on one recipe: FV, rating, hint, unlock, shiny and new flags, and a
 * gem step. Each of these sits behind a setter that notifies only when the value differs.
 * GachaCount and RecipePoolGachaCount are plain counters that raise nothing. The Recipe, its two
 * Ingredient links, the current and next RecipeRating and TagList are filled by callers and are
 * not recomputed here when Rating changes.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace QUARENEX.Business
{
    public class UserRecipe : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields default to 0 or false until set.
        /// </summary>
        private int _FV;
        private int _Rating;
        private bool _ShowHint;
        private bool _IsUnlocked;
        private bool _ShinyDiscovered;
        private bool _IsNew;
        private int _GemStep;

        public UserRecipe()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int RecipeId { get; set; }
        public int FV
        {
            get { return _FV; }
            set
            {
                if (_FV != value)
                {
                    _FV = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "FV", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Plain auto-properties, so incrementing them notifies no listener.
        /// </summary>
        public int GachaCount { get; set; }
        public int RecipePoolGachaCount { get; set; }
        /// <summary>
        /// Rating 2 over 2 is silent, while 3 over 2 stores the value and raises "Rating".
        /// CurrentRecipeRating and NextRecipeRating below stay as assigned.
        /// </summary>
        public int Rating
        {
            get { return _Rating; }
            set
            {
                if (_Rating != value)
                {
                    _Rating = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "Rating", PropertyChanged);
                }
            }
        }
        public bool ShowHint
        {
            get { return _ShowHint; }
            set
            {
                if (_ShowHint != value)
                {
                    _ShowHint = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ShowHint", PropertyChanged);
                }
            }
        }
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
        public bool ShinyDiscovered
        {
            get { return _ShinyDiscovered; }
            set
            {
                if (_ShinyDiscovered != value)
                {
                    _ShinyDiscovered = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ShinyDiscovered", PropertyChanged);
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
        /// Guarded like the others: it notifies only when the step actually changes.
        /// </summary>
        public int GemStep
        {
            get { return _GemStep; }
            set
            {
                if (_GemStep != value)
                {
                    _GemStep = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "GemStep", PropertyChanged);
                }
            }
        }

        public Recipe Recipe { get; set; }
        /// <summary>
        /// Ingredient1 and Ingredient2 are plain references with no notification; they start null.
        /// </summary>
        public Ingredient Ingredient1 { get; set; }
        public Ingredient Ingredient2 { get; set; }
        /// <summary>
        /// Not derived from Rating here.
        /// </summary>
        public RecipeRating CurrentRecipeRating { get; set; }
        public RecipeRating NextRecipeRating { get; set; }
        /// <summary>
        /// Starts null, because the constructor creates no list.
        /// </summary>
        public List<Tag> TagList { get; set; }
        
    }
}
