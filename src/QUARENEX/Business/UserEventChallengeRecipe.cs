/*
 * Represents one event challenge recipe held by the player, linking a seat and slot to an event
 * quest, a recipe id, a tool type, a tag, and shiny and completed state. Each notifying setter
 * here writes its backing field and raises through PropertyChangedExtensions.RaisePropertyChanged
 * without comparing values first, so reassigning an equal value still notifies. The Recipe and
 * EventChallengeRecipe objects sit beside RecipeId and EventQuestId, and nothing here keeps them
 * in step.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    /// <summary>
    /// 用户获得的event challenge recipe
    /// </summary>
    public class UserEventChallengeRecipe : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields start at defaults: 0 for the ints, false for the flags, and null for
        /// ToolType and _Recipe.
        /// </summary>
        private int _EventQuestId;
        private int _RecipeId;
        private string _ToolType;
        private int _TagId;
        private bool _Shiny;
        private bool _Completed;
        private int _ShowHintRemainTime;
        private Recipe _Recipe;

        public UserEventChallengeRecipe()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int UserEventChallengeRecipeId { get; set; }
        /// <summary>
        /// Seat and Slot are auto-properties, so changing them notifies no listener.
        /// </summary>
        public int Seat { get; set; }
        public int Slot { get; set; }
        public int EventQuestId
        {
            get { return _EventQuestId; }
            set
            {
                _EventQuestId = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "EventQuestId", PropertyChanged);
            }
        }
        public int RecipeId
        {
            get { return _RecipeId; }
            set
            {
                _RecipeId = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "RecipeId", PropertyChanged);
            }
        }
        public string ToolType
        {
            get { return _ToolType; }
            set
            {
                _ToolType = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "ToolType", PropertyChanged);
            }
        }
        public int TagId
        {
            get { return _TagId; }
            set
            {
                _TagId = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "TagId", PropertyChanged);
            }
        }
        public bool Shiny
        {
            get { return _Shiny; }
            set
            {
                _Shiny = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "Shiny", PropertyChanged);
            }
        }
        public bool Completed
        {
            get { return _Completed; }
            set
            {
                _Completed = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "Completed", PropertyChanged);
            }
        }
        /// <summary>
        /// Raises on every write, so writing 5 over a stored 5 still notifies, unlike the guarded
        /// countdowns in UserEventSeat.
        /// </summary>
        public int ShowHintRemainTime
        {
            get { return _ShowHintRemainTime; }
            set
            {
                _ShowHintRemainTime = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "ShowHintRemainTime", PropertyChanged);
            }
        }

        /// <summary>
        /// For Hint Remain Time
        /// </summary>
        /// <value>The last update time.</value>
        public float LastUpdateTime { get; set; }

        /// <summary>
        /// Auto-property, so assigning it raises nothing, unlike Recipe below.
        /// </summary>
        public EventChallengeRecipe EventChallengeRecipe { get; set; }
        /// <summary>
        /// Raises on every assignment, including the same instance again or null.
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
