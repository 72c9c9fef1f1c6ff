/*
 * Holds a player's state for one cook spot. ToolId, ActionType, RemainTime, Tool and RushGem raise
 * PropertyChanged only when their value changes; Spot, the ingredient ids, WithMagicPowder,
 * LastUpdateTime and CookSpot change silently.
 */
using System;
using UnityEngine;
using SQLite;
using System.ComponentModel;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class UserCookSpot : INotifyPropertyChanged
	{		
		public UserCookSpot()
		{
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public int Spot { get; set; }
		private int _ToolId;		
		public int ToolId
		{
			get => _ToolId;
			set
			{
				// Writing the same ToolId again raises nothing; setting ToolId does not update
				// Tool, which has its own setter.
				if (_ToolId == value)
				{
					return;
				}
				_ToolId = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "ToolId", this.PropertyChanged);
			}
		}
		public int Ingredient1Id { get; set; }
		public int Ingredient2Id { get; set; }
		private string _ActionType;
		public string ActionType
		{
			get => _ActionType;
			set
			{
				// String == compares contents, so an equal string from another source raises no
				// event.
				if (_ActionType == value)
				{
					return;
				}
				_ActionType = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "ActionType", this.PropertyChanged);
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
		/// Plain auto-properties from here to CookSpot, so listeners learn nothing when these
		/// change.
		/// </summary>
		public bool WithMagicPowder { get; set; }
		public float LastUpdateTime { get; set; }
		public CookSpot CookSpot { get; set; }
		private Tool _Tool;
		public Tool Tool
		{
			get => _Tool;
			set
			{				
				// Tool has no == overload, so this compares references: a different Tool object
				// with identical values still raises.
				if (_Tool == value)
				{
					return;
				}				
				_Tool = value;				
				PropertyChangedExtensions.RaisePropertyChanged(this, "Tool", this.PropertyChanged);
			}
		}
		private int _RushGem;
		public int RushGem 
		{
			get => _RushGem;
			set
			{
				if (_RushGem == value)
				{
					return;
				}
				// Writing the same gem count again raises nothing; only a new value notifies.
				_RushGem = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "RushGem", this.PropertyChanged);
			}
        }
    }
}
