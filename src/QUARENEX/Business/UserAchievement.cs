/*
 * Tracks a player's progress on one achievement. Level, Amount and Achievement raise
 * PropertyChanged through PropertyChangedExtensions when they change, so listeners can refresh;
 * the other properties change silently.
 */
using System;
using UnityEngine;
using SQLite;
using System.ComponentModel;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class UserAchievement : INotifyPropertyChanged
	{		
		public UserAchievement()
		{
		}
		/// <summary>
		/// Null until a handler subscribes; the setters still run safely then, as the helper skips
		/// a null delegate.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		public int AchievementId { get; set; }
        public string AchievementType { get; set; }
		private int _Level;
		public int Level
		{
			get => _Level;
			set
			{
				// The guard raises nothing when the same value is written again, so setting Level
				// 3 over 3 fires no event.
				if (_Level == value)
				{
					return;
				}
				_Level = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "Level", this.PropertyChanged);
			}
		}
		private int _Amount;
		public int Amount
		{
			get => _Amount;
			set
			{
				if (_Amount == value)
				{
					return;
				}
				_Amount = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "Amount", this.PropertyChanged);
			}
		}
		/// <summary>
		/// A plain auto-property, so changing it notifies no listener.
		/// </summary>
		public bool SocialAchievementSubmitted { get; set; }
		private Achievement _Achievement;
		public Achievement Achievement
		{
			get => _Achievement;
			set
			{				
				// Tells instances apart with the == operator of the Achievement type.
				if (_Achievement == value)
				{
					return;
				}				
				_Achievement = value;				
				PropertyChangedExtensions.RaisePropertyChanged(this, "Achievement", this.PropertyChanged);
			}
		}
    }
}
