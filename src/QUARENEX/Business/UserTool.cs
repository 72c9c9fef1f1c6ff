/*
 * Holds the player's unlock state, level and new flag for one tool, each behind a setter that
 * notifies only when the value changes, plus the linked Tool definition.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    public class UserTool : INotifyPropertyChanged
    {
        /// <summary>
        /// These start at false, 0 and false until set.
        /// </summary>
        private bool _IsUnlocked;
        private int _Level;
        private bool _IsNew;

        public UserTool()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int ToolId { get; set; }
        /// <summary>
        /// Setting true over true is silent, so unlocking an already unlocked tool notifies
        /// nothing.
        /// </summary>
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
        /// <summary>
        /// Level 2 over 2 is silent, while 3 over 2 stores the value and raises "Level". There is
        /// no range check against any maximum.
        /// </summary>
        public int Level
        {
            get { return _Level; }
            set
            {
                if (_Level != value)
                {
                    _Level = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "Level", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Guarded bool: only a real transition raises "IsNew".
        /// </summary>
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
        /// RefPK
        /// </summary>
        public Tool Tool { get; set; }
    }
}
