/*
 * Holds the player's level and new flag for one player skill, with setters that notify only when
 * the value changes. The linked PlayerSkill and its current and next PlayerSkillLevel entries are
 * plain properties, so a change to Level does not refresh them here.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
    public class UserPlayerSkill : INotifyPropertyChanged
    {
        private int _Level;
        private bool _IsNew;

        public UserPlayerSkill()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int PlayerSkillId { get; set; }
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

        public PlayerSkill PlayerSkill { get; set; }
        /// <summary>
        /// Not derived from Level: after Level goes from 2 to 3, these keep whatever was last
        /// assigned.
        /// </summary>
        public PlayerSkillLevel CurrentPlayerSkillLevel { get; set; }
        public PlayerSkillLevel NextPlayerSkillLevel { get; set; }
        
    }
}
