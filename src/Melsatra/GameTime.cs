using System;
using UnityEngine;

namespace Melsatra
{
	/// <summary>
	/// Play time that keeps growing across sessions and while the game is closed. Time must be fed
	/// from outside, because nothing here updates it.
	/// </summary>
	public static class GameTime
	{
		/// <summary>
		/// Keep track of whether we've calculated yet
		/// </summary>
		public static bool Calculated {
			get;
			private set;
		}

		/// <summary>
		/// The Time.time
		/// </summary>
		public static float Time {
			get;
			set;
		}

		/// <summary>
		/// The time scale, this is by default proportionate to actual time passed,
		/// however can be modified if generation is based off a factor rather than solely on behaviour
		/// </summary>
		public static float TimeScale {
			// Defaults to 0, so offline time counts as nothing until this is set.
			get;
			set;
		}

		/// <summary>
		/// The elapsed game time on last sign out
		/// </summary>
		public static float PreviousGameTime {
			get;
			private set;
		}
		
		/// <summary>
		/// The delta of elapsed game time according to last sign out time
		/// </summary>
		public static float ElapsedOfflineGameTime {
			get;
			private set;
		}

		/// <summary>
		/// Start of current game time accumlation, ignore previousGameTime and offline time, so we know how long in current session
		/// </summary>
		public static float StartTime {
			get;
			private set;
		}

		/// <summary>
		/// The total of game time since first game session
		/// </summary>
		/// <value>The current game time.</value>
		public static float CurrentGameTime {
			get {
				// For example, previous 100, offline 50, Time 30 and StartTime 10 give 100 + 50 +
				// 20 = 170.
				return PreviousGameTime + ElapsedOfflineGameTime + (Time - StartTime);
			}
		}

		/// <summary>
		/// Gets the elapsed game time (when game is not running) based on Realtime.
		/// </summary>
		/// <returns>The elapsed offline game time.</returns>
		private static float GetElapsedOfflineGameTime (DateTime signOut, DateTime now)
		{
			// Real seconds between sign-out and now, multiplied by TimeScale.
			return (float)(now - signOut).TotalSeconds * TimeScale;
		}

		/// <summary>
		/// Calculate suitable parameters for tracking game time since the start
		/// </summary>
		/// <param name="previousGameTime">Previous game time.</param>
		/// <param name="signOut">Sign out.</param>
		/// <param name="now">Now.</param>
		public static void Calculate (float previousGameTime, DateTime signOut, DateTime now)
		{
			PreviousGameTime = previousGameTime;
			// A sign-out time later than now gives a negative value, which the next step clamps to
			// zero.
			ElapsedOfflineGameTime = GetElapsedOfflineGameTime (signOut, now);
			
			// ignore if somehow it's negative
			if (ElapsedOfflineGameTime < 0)
				ElapsedOfflineGameTime = 0;

			// Set last, so CurrentGameTime counts only session time from this point on.
			StartTime = Time;

			Calculated = true;
		}

		/// <summary>
		/// Resets things
		/// </summary>
		public static void Reset ()
		{
			// Clears only the flag. The stored times stay as they were.
			Calculated = false;
		}
	}
}
