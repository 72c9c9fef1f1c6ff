/*
 * Tracks one invite reward tier, keyed by InviteCount, whose InviteState holds one of the
 * FBInviteState integers 0, 1 or 2.
 */
using System.ComponentModel;

namespace QUARENEX.Business
{
	/// <summary>
	/// Plain int constants rather than an enum, so nothing here stops InviteState from holding
	/// another int.
	/// </summary>
	public class FBInviteState {
		public const int None = 0;
		public const int CanClaim = 1;
		public const int Claimed = 2;
	}
    public class UserFBInviteReward : INotifyPropertyChanged
    {
        private int _InviteState;

        public UserFBInviteReward()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int InviteCount { get; set; }
        /// <summary>
        /// Raises on every write, even when the state is unchanged.
        /// </summary>
        public int InviteState
        {
            get { return _InviteState; }
            set
            {
                _InviteState = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "InviteState", PropertyChanged);
            }
        }
        public FBInviteReward FBInviteReward { get; set; }
        
    }
}
