/*
 * Tracks one active buff for the player. BuffAmount and RemainTime raise PropertyChanged when
 * their values change; BuffId, LastUpdateTime and Buff are plain properties that notify nobody.
 */
using System;
using UnityEngine;
using SQLite;
using System.ComponentModel;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class UserBuff : INotifyPropertyChanged
	{		
		public UserBuff()
		{
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public int BuffId { get; set; }
		private float _BuffAmount;
		public float BuffAmount
		{
			get => _BuffAmount;
			set
			{
				// Exact float comparison: writing 0.5f over 0.5f raises nothing, but a value
				// differing in its last bit does raise.
				if (_BuffAmount == value)
				{
					return;
				}
				_BuffAmount = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "BuffAmount", this.PropertyChanged);
			}
		}
		private int _RemainTime;
		public int RemainTime
		{
			get => _RemainTime;
			set
			{
				if (_RemainTime == value)
				{
					return;
				}
				_RemainTime = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "RemainTime", this.PropertyChanged);
			}
		}
		/// <summary>
		/// A float, unlike the int RemainTime, and changing it raises no event.
		/// </summary>
		public float LastUpdateTime { get; set; }
		public Buff Buff { get; set; }
    }
}
