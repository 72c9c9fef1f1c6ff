/*
 * Keeps the game clock in step with a server UTC time. Init fetches that time over HTTP, feeds it
 * to Melsatra.GameTime, and starts a real-time tick every 0.2 seconds that advances UserService
 * progress. When the app pauses, the timer stops, the sign-out time is stored and the user data is
 * committed. When it resumes, the server time is fetched again and game time is recalculated from
 * it. The class also holds a lock-guarded registry of update jobs, one per GameObject, which
 * RunAllUpdateJob calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Managers
{
	public class UpdateManager : MonoBehaviour
	{
		private QUARENEX.Services.UserService _UserService;
		/// <summary>
		/// Resolved lazily through Melsatra.SC and retried on each access while it is still null.
		/// </summary>
		public QUARENEX.Services.UserService UserService
		{
			get
			{
				if (this._UserService == null)
				{
					Melsatra.SC.TryResolve<QUARENEX.Services.UserService>(out this._UserService);
				}
				return this._UserService;
			}
		}
		QUARENEX.Services.TenjinService _TenjinService;
		QUARENEX.Services.TenjinService TenjinService
		{
			get
			{
				if (this._TenjinService == null)
				{
					Melsatra.SC.TryResolve<QUARENEX.Services.TenjinService>(out this._TenjinService);
				}
				return this._TenjinService;
			}
		}

		private QUARENEX.Services.QUARENEXFacebookService _FacebookService;
		private QUARENEX.Services.QUARENEXFacebookService FacebookService
		{
			get
			{
				if (this._FacebookService == null)
				{
					Melsatra.SC.TryResolve<QUARENEX.Services.QUARENEXFacebookService>(out this._FacebookService);
				}
				return this._FacebookService;
			}
		}

		private float _timerInterval = 0.2f;
		private bool _inited = false;
		private Coroutine _tickTimer;

		private bool _firstLaunch = false;
		private DateTime _previousServerDateTime;
		private const string UTCTimestampLink = "https://utc-time.example/1_0_0/";

		private void Start()
		{
			Melsatra.GameTime.Time = Time.time;
			Melsatra.GameTime.TimeScale = 1;
		}

		private void Update()
		{
			// Copies Unity's scaled Time.time into GameTime once per frame.
			Melsatra.GameTime.Time = Time.time;
		}

		/// <summary>
		/// _inited becomes true only inside the server-time callback, so OnApplicationPause does
		/// nothing until the first time fetch completes. When firstLaunch is true, the first
		/// DoResumeApplication skips ResumeUpdateGameTime.
		/// </summary>
		public void Init(bool firstLaunch, Action callback = null)
		{
			this.GetServerDateTime((serverDateTime) =>
			{
				Melsatra.GameTime.Calculate(UserService.UserData.GameTime, UserService.UserData.SignOutTime, serverDateTime);
				this._inited = true;

				this._firstLaunch = firstLaunch;
				this.DoResumeApplication(false, serverDateTime);
				if (callback != null)
				{
					callback();
				}
			});
		}

		public void InitTimer()
		{
			// The null guard keeps only one tick coroutine running, even though InitTimer runs on
			// every resume.
			if (this._tickTimer == null)
			{
				this._tickTimer = StartCoroutine(this.TickTimer());
			}
		}

		IEnumerator TickTimer()
        {
            while (true)
            {
				this.TickCallback();
				// WaitForSecondsRealtime ignores timeScale. Each tick passes the fixed 0.2
				// interval to UserService rather than the time that actually passed.
				yield return new WaitForSecondsRealtime(this._timerInterval);
            }
        }

		private void KillTimer()
		{
			if (this._tickTimer != null)
			{
				StopCoroutine(this._tickTimer);
				this._tickTimer = null;
			}
		}


        public void TickCallback()
        {
			this.UserService.UpdateGameProgress(this._timerInterval);
        }

		public void OnApplicationPause(bool pause)
		{
			if (!this._inited)
			{
				return;
			}

			if (pause)
			{
				Debug.Log("pause game");
				this.DoPauseApplication();
			}
			else
			{
				Debug.Log("resume game");
				this.GetServerDateTime((serverDateTime) =>
				{
					this.DoResumeApplication(true, serverDateTime);
				});
				// Reconnect runs at once and does not wait for the server time request to finish.
				TenjinService.Reconnect();
            }
		}

		private void DoResumeApplication(bool fromPause, DateTime serverDateTime)
		{
			this.InitTimer();

			if(this._firstLaunch)
			{
				this._firstLaunch = false;
			}
			else
			{
				this.UserService.ResumeUpdateGameTime(this.UserService.UserData.SignOutTime, serverDateTime, fromPause);
			}
			// No server time is fetched at pause, so a later pause stores this value, the time of
			// the latest resume, as the sign-out time.
			this._previousServerDateTime = serverDateTime;

			// GameTime is recalculated after ResumeUpdateGameTime, so it reads the user data as
			// that call left it.
			Melsatra.GameTime.Calculate(this.UserService.UserData.GameTime, this.UserService.UserData.SignOutTime, serverDateTime);
		}

		private void DoPauseApplication()
		{
			this.KillTimer();

			// The sign-out time is written first, then the unit of work is committed, and then the
			// database.
			this.UserService.UpdateSignOutTime(this._previousServerDateTime);
			this.UserService.CommitUnitOfWork();
			this.UserService.CommitDatabase();

			// The Facebook service is optional, so the save is attempted only when it resolved.
			if (this.FacebookService != null)
			{
				this.FacebookService.SaveData((success) =>
				{
					UnityEngine.Debug.Log("save facebook in pause game success:" + success);
				});
			}
		}

		public void QuitGame()
		{
			this.KillTimer();

			this.UserService.UpdateSignOutTime(this._previousServerDateTime);
			this.UserService.CommitUnitOfWork();
			this.UserService.CommitDatabase();
		}

		/// <summary>
		/// The response body is read as whole Unix seconds. An unparsable body, an error or a
		/// timeout all fall back to DateTime.Now in local time. States not listed in the switch
		/// never call the callback, and in that case an Init callback would never run.
		/// </summary>
		private void GetServerDateTime(Action<DateTime> callback)
		{
			Int64 nowTimestamp = 0;
			HTTPRequest request = new HTTPRequest(new Uri(UTCTimestampLink), HTTPMethods.Get, (req, resp) =>
			{
				switch (req.State)
				{
					case HTTPRequestStates.Finished:

						bool parsed = Int64.TryParse(resp.DataAsText, out nowTimestamp);

						Debug.Log("UpdateManager - request UTCTimeStamp finished successfully!\n" + resp.DataAsText + " UTCTimeStamp:" + nowTimestamp);
						if (callback != null)
						{
							callback(parsed ? UnixTimeStampToDateTime(nowTimestamp) : DateTime.Now);
						}
						break;

					case HTTPRequestStates.Error:

						Debug.Log("UpdateManager - request UTCTimeStamp finished with error! " + (req.Exception != null ? req.Exception.Message + "\n" + req.Exception.StackTrace : "no exception"));
						if (callback != null)
						{
							callback(DateTime.Now);
						}
						break;

					case HTTPRequestStates.Aborted:
					case HTTPRequestStates.ConnectionTimedOut:
					case HTTPRequestStates.TimedOut:
						Debug.Log("UpdateManager - request UTCTimeStamp aborted/timeout");
						if (callback != null)
						{
							callback(DateTime.Now);
						}
						break;
				}
			});

			// The connection attempt is limited to 5 seconds and the whole request to 10.
			request.ConnectTimeout = TimeSpan.FromSeconds(5);
			request.Timeout = TimeSpan.FromSeconds(10);
			request.Send();
		}

		public static long DateTimeToUnixTimestamp(DateTime dateTime)
		{
			// ConvertTimeToUtc treats an Unspecified DateTime as local time. For example, UTC
			// 1970-01-01 00:01:00 gives 60. Convert.ToInt64 rounds the fractional seconds to the
			// nearest whole second instead of truncating them.
			return Convert.ToInt64((TimeZoneInfo.ConvertTimeToUtc(dateTime) - new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds);
		}

		public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// For example, 86400 gives 1970-01-02 00:00 UTC, which is then converted to local
			// time, matching the local DateTime.Now fallback.
			DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
			return dateTime;
		}

		public delegate void Job();

		object _updateJobLock = new object();
		/// <summary>
		/// Keyed by GetInstanceID, so each GameObject holds at most one job, and adding a job again
		/// replaces the old one.
		/// </summary>
		private Dictionary<int, Job> _updateJobDict = new Dictionary<int, Job>();
		public void AddUpdateJob(GameObject gameObject, Job job)
		{
			lock(this._updateJobLock)
			{
				if(!this._updateJobDict.ContainsKey(gameObject.GetInstanceID()))
				{
					this._updateJobDict.Add(gameObject.GetInstanceID(), job);
				}
				else
				{
					this._updateJobDict[gameObject.GetInstanceID()] = job;
				}
			}
		}

		public void ClearUpdateJob(GameObject gameObject)
		{
			lock(this._updateJobLock)
			{
				if(this._updateJobDict.ContainsKey(gameObject.GetInstanceID()))
				{
					// The value is set to null rather than the key being removed. The entry stays
					// in the dictionary, and RunAllUpdateJob skips it.
					this._updateJobDict[gameObject.GetInstanceID()] = null;
				}
			}
		}

		public void RunAllUpdateJob()
		{
			lock(this._updateJobLock)
			{
				// Every non-null job runs while the lock is held, so AddUpdateJob and
				// ClearUpdateJob calls from other threads wait until the loop finishes.
				foreach (var kv in this._updateJobDict)
				{
					if(kv.Value != null)
						kv.Value();
				}
			}
		}
	}
}
