/*
 * Holds a player's state for one chef challenge slot. RecipeId, Shiny, Completed,
 * ShowHintRemainTime and Recipe raise PropertyChanged, while Slot, LastUpdateTime and
 * ChefChallengeRecipe do not. Unlike the other User classes, these setters have no equality guard.
 */
using System;
using UnityEngine;
using SQLite;
using System.ComponentModel;

namespace QUARENEX.Business
{
	[System.Serializable]
	public class UserChefChallengeRecipe : INotifyPropertyChanged
	{		
		public UserChefChallengeRecipe()
		{
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public int Slot { get; set; }
		private int _RecipeId;
		public int RecipeId
		{
			get => _RecipeId;
			set
			{
				// Raises on every assignment, even when the value is unchanged, so writing the
				// same RecipeId twice fires two events.
				_RecipeId = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "RecipeId", this.PropertyChanged);
			}
		}
		private bool _Shiny;
		public bool Shiny
		{
			get => _Shiny;
			set
			{
				_Shiny = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "Shiny", this.PropertyChanged);
			}
		}
		private bool _Completed;
		public bool Completed
		{
			get => _Completed;
			set
			{
				_Completed = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "Completed", this.PropertyChanged);
			}
		}
		private int _ShowHintRemainTime;
		public int ShowHintRemainTime 
		{
			get => _ShowHintRemainTime;
			set
			{
				// Raises on each write, even an unchanged one, so a listener is called every time
				// this is set.
				_ShowHintRemainTime = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "ShowHintRemainTime", this.PropertyChanged);
			}
        }
		public float LastUpdateTime { get; set; }
		/// <summary>
		/// A plain property, so replacing it tells no listener, though Recipe does notify.
		/// </summary>
		public ChefChallengeRecipe ChefChallengeRecipe { get; set; }
		private Recipe _Recipe;
		public Recipe Recipe
		{
			get => _Recipe;
			set
			{
				// Stores the reference and raises, with no check that it matches RecipeId; keeping
				// the two in step is up to whoever sets them.
				_Recipe = value;
				PropertyChangedExtensions.RaisePropertyChanged(this, "Recipe", this.PropertyChanged);
			}
        }
    }
}
