/*
 * Keeps a game clock that does not come straight from the device. It starts from the saved time,
 * adds one second per real second, and is reset from a server time whenever ServerTimeChecker
 * succeeds. It falls back to device UTC only while no server time has ever been received. The
 * state, including total play time, is saved as XML in SecurePlayerPrefs under one key on each
 * fetch attempt, on focus loss and on destroy. Static accessors load the state lazily on first use
 * through the singleton Instance.
 */
using System;
using UnityEngine;
using System.Collections;
using WelbeVel.Services;
using WelbeVel.Services.Impl;
using WelbeVel.Serialize;


namespace WelbeVel.TimeTools
{
	public class ProtectedTime : Singleton<ProtectedTime>
	{
		public double CheatTime;

		/// <summary>
		/// Wait between fetch attempts in UpdateTime: 180 s at first and after failures, 600 s
		/// after a success.
		/// </summary>
		protected float UpdateTimeDelaySecs = 180;
		protected const float NoServerTimeDelay = 3 * 60;
		protected const float ServerTimeDelay = 10 * 60;

		protected ServerTimeChecker _serverTimeChecker = new ServerTimeChecker();
		protected bool _hasServerTime;

		protected DateTime _serverTime;
		protected DateTime _currentTime;

		/// <summary>
		/// Seconds counted by AddSecond since the last fetch; a non-forced fetch needs more than
		/// 60.
		/// </summary>
		protected int _counter;
		protected long _totalPlayTime;
		protected TimeProtectorData _timeProtectorData;

		public static DateTime GetUTCTime()
		{
			Instance.Load();
			return Instance._currentTime;
		}

		public static long GetPlayTime()
		{
			// Saved total plus whole seconds since this run started.
			return Instance._totalPlayTime + (long) Time.time;
		}

		public static bool IsTimeValid()
		{
			Instance.Load();
			return Instance._timeProtectorData.HasServerTime;
		}

		public static void ForceTimeUpdate()
		{
			Instance.LoadServerTime(true);
		}

		#region Load/Save
		protected void Load()
		{
			if(_timeProtectorData == null)
			{
				// When nothing valid is stored, new data starts from the device's UtcNow and is
				// saved at once.
				_timeProtectorData = SerializeToString.XmlDeserializeFromString<TimeProtectorData>(SecurePlayerPrefs.GetString("ProtectorTimeData", string.Empty));
				if(_timeProtectorData == null)
				{
					_timeProtectorData = new TimeProtectorData();
					_timeProtectorData.Time = DateTime.UtcNow.Ticks;

					SecurePlayerPrefs.SetString("ProtectorTimeData", SerializeToString.XmlSerializeToString(_timeProtectorData));
				}

				_currentTime = new DateTime(_timeProtectorData.Time);
				_totalPlayTime = _timeProtectorData.TotalPlayTime;

				// Forces a server fetch on the first load, whatever _counter holds.
				LoadServerTime(true);
			}
		}

		protected void Save()
		{
			if(_timeProtectorData != null)
			{
				_timeProtectorData.Time = _currentTime.Ticks;
				// _totalPlayTime itself is not changed, so saving several times in one run does
				// not add this run's time twice.
				_timeProtectorData.TotalPlayTime = _totalPlayTime + (long) Time.time;
			}

			SecurePlayerPrefs.SetString("ProtectorTimeData", SerializeToString.XmlSerializeToString(_timeProtectorData));
		}
		#endregion Load/Save

		protected override void Ini()
		{
			Load();

			// Both loops are started by name, so they can be stopped by the same names.
			StartCoroutine("AddSecond");
			StartCoroutine("UpdateTime");
		}

		private IEnumerator UpdateTime()
		{
			while(true)
			{
				// Realtime waits ignore timeScale, so the clock and fetch timer keep pace while
				// the game is paused.
				yield return new WaitForSecondsRealtime(UpdateTimeDelaySecs);

				LoadServerTime();
			}
		}

		private IEnumerator AddSecond()
		{
			while(true)
			{
				yield return new WaitForSecondsRealtime(1);

				_currentTime = _currentTime.AddSeconds(1);
				_counter ++;
			}
		}

		protected void LoadServerTime(bool forceUpdate = false)
		{
			// Non-forced calls, from UpdateTime or focus regain, fetch only after more than 60
			// counted seconds since the last one.
			if(_counter > 60 || forceUpdate)
			{
				_serverTimeChecker.GetServerTime((result, succeed) =>
				{
					if(succeed)
					{
						var hadServerTime = _timeProtectorData.HasServerTime;
						_timeProtectorData.HasServerTime = true;
						_timeProtectorData.Time = result.Ticks;
						DateTime defaultServerTime = new DateTime(result.Ticks); // DefaultServerTime

						if(!hadServerTime)
						{
							// The offset uses only hours, minutes and seconds, not the date. For
							// example, device 10:00:05 and server 10:00:00 give +5 s, which is
							// then added to every later server time.
							TimeSpan defaultServerTimespan = new TimeSpan(defaultServerTime.Hour, defaultServerTime.Minute, defaultServerTime.Second);
							TimeSpan utcNowTimespan = new TimeSpan(DateTime.UtcNow.Hour, DateTime.UtcNow.Minute, DateTime.UtcNow.Second);

							_timeProtectorData.TimeOffset = (utcNowTimespan - defaultServerTimespan).Ticks;
						}

						_currentTime = defaultServerTime.Add(new TimeSpan(_timeProtectorData.TimeOffset));
						UpdateTimeDelaySecs = ServerTimeDelay;
					}
					else if(!_timeProtectorData.HasServerTime)
					{
						// No server time ever received, so the clock follows device UTC.
						_currentTime = DateTime.UtcNow;
						UpdateTimeDelaySecs = NoServerTimeDelay;
					}
					else
					{
						// A server time was received earlier, so the ticking clock is kept as it
						// is.
						UpdateTimeDelaySecs = NoServerTimeDelay;
					}
				});

				_counter = 0;

				Save();
			}
		}

		public void OnDestroy()
		{
			Save();
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			// Regaining focus may fetch; losing it saves the current time and play time.
			if(hasFocus)
			{
				LoadServerTime();
			}
			else
			{
				Save();
			}
		}

		/// <summary>
		/// Time and TimeOffset are tick counts; TotalPlayTime is in seconds.
		/// </summary>
		[Serializable]
		public class TimeProtectorData
		{
			public long TotalPlayTime;
			public bool HasServerTime;
			public long Time;
			public long TimeOffset;
		}
	}
}
