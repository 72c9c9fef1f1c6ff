/*
 * Holds what is placed on one customization spot, a CustomizationType string, and a pet wait
 * countdown. CustomizationId and RemainPetWaitTime raise PropertyChanged on change; the other
 * properties change silently.
 */
using System;
using UnityEngine;
using SQLite;
using System.ComponentModel;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class UserCustomizationSpot : INotifyPropertyChanged
	{		
		public UserCustomizationSpot()
		{
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public int UserCustomizationSpotId { get; set; }
        public string CustomizationType { get; set; }
		private int _CustomizationId;
		public int CustomizationId
		{
			get => _CustomizationId;
			set
			{
				// Writing the same id again raises nothing; changing it does not update
				// Customization, which is set separately.
				if (_CustomizationId == value)
				{
					return;
				}
				_CustomizationId = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "CustomizationId", this.PropertyChanged);
			}
		}
		private int _RemainPetWaitTime;
		public int RemainPetWaitTime
		{
			get => _RemainPetWaitTime;
			set
			{
				if (_RemainPetWaitTime == value)
				{
					return;
				}
				_RemainPetWaitTime = value;
				// Every new value raises, so a countdown that lowers this once per step notifies
				// once per step.
				PropertyChangedExtensions.RaisePropertyChanged(this, "RemainPetWaitTime", this.PropertyChanged);
			}
		}
		/// <summary>
		/// A float changed without notification, unlike the int RemainPetWaitTime next to it.
		/// </summary>
		public float LastUpdateTime { get; set; }
		public Customization Customization { get; set; }
    }
}
