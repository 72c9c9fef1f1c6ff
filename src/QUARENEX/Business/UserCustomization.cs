/*
 * Holds whether the player has unlocked a customization and whether it is new. Both flags raise
 * PropertyChanged only when flipped; CustomizationId and Customization are plain properties.
 */
using System;
using UnityEngine;
using SQLite;
using System.ComponentModel;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class UserCustomization : INotifyPropertyChanged
	{		
		public UserCustomization()
		{
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public int CustomizationId { get; set; }
		private bool _IsUnlocked;
		public bool IsUnlocked
		{
			get => _IsUnlocked;
			set
			{
				// Setting true over true raises nothing, so listeners see only real changes.
				if (_IsUnlocked == value)
				{
					return;
				}
				_IsUnlocked = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "IsUnlocked", this.PropertyChanged);
			}
		}
		private bool _IsNew;
		public bool IsNew
		{
			get => _IsNew;
			set
			{
				if (_IsNew == value)
				{
					return;
				}
				_IsNew = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "IsNew", this.PropertyChanged);
			}
		}
		/// <summary>
		/// A plain property, so attaching or replacing the Customization notifies no listener.
		/// </summary>
		public Customization Customization { get; set; }
    }
}
