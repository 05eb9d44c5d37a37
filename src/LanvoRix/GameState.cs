/*
 * Tracks play time for the session and in total. Update adds unscaled frame time to two timers,
 * adding SessionSecondsStep to the seconds counter every 11 seconds and calling MinutePlayed every
 * 60. MinutePlayed raises the totals kept through GetValue and SetValue and reports session-length
 * analytics events.
 */
using UnityEngine;

namespace LanvoRix
{
    public abstract class GameState<T> : DailyAbstractState<T> where T : GameState<T>
    {
		public const int SessionSecondsStep = 11;
		public const string TotalMinutesPlayedKey = "TotalMinutesPlayed";
		public const string TotalFiveMinuteSessionsKey = "TotalFiveMinuteSessions";

		public int MinutesPlayedInThisSession { get; protected set; }
		
		public int SecondsPlayedInThisSession { get; protected set; }

		private float _secondsTimer;
		private float _minuteTimerInSeconds;

		public long TotalMinutesPlayed
		{
			get { return GetValue<long>(TotalMinutesPlayedKey, 0); }
			protected set { SetValue(TotalMinutesPlayedKey, value); }
		}

		public long TotalFiveMinuteSessions
		{
			get { return GetValue<long>(TotalFiveMinuteSessionsKey, 0); }
			protected set { SetValue(TotalFiveMinuteSessionsKey, value); }
		}

        protected override void Start()
        {
            base.Start();
            MinutesPlayedInThisSession = 0;
            SecondsPlayedInThisSession = 0;
        }

        private void Update()
        {
            // Unscaled time keeps counting while Time.timeScale is 0.
            _secondsTimer += Time.unscaledDeltaTime;
            _minuteTimerInSeconds += Time.unscaledDeltaTime;

            if (_secondsTimer > SessionSecondsStep)
            {
                SessionSecondsStepPlayed();
                // Keeps the overshoot instead of resetting, so 11.02 seconds leaves 0.02; a single
                // long frame still fires only one step.
                _secondsTimer %= SessionSecondsStep;
            }
            if (_minuteTimerInSeconds > 60)
            {
	            MinutePlayed();
	            _minuteTimerInSeconds %= 60;
            }
        }

        protected override void OnNewGameState()
		{
			TotalMinutesPlayed = 0;
			TotalFiveMinuteSessions = 0;
		}

		private void MinutePlayed()
		{
			long oldMinutesPlayed = MinutesPlayedInThisSession;
			TotalMinutesPlayed++;
			MinutesPlayedInThisSession++;
			long newMinutesPlayed = MinutesPlayedInThisSession;
			// Equality makes this count once per session, on the minute the session reaches five.
			if (MinutesPlayedInThisSession == 5)
				TotalFiveMinuteSessions++;
			
			// Takes the first threshold above the old minute count, and 0 means none was found.
			// With thresholds 5 and 10, going from 4 to 5 minutes finds 5 and logs it.
			long newSessionLengthEvent = PELNEZA.Analytics.SessionLengthsInMinutes.Find( x => x > oldMinutesPlayed );
			if(newSessionLengthEvent != 0 && newMinutesPlayed >= newSessionLengthEvent )
				PELNEZA.Analytics.SessionLength(newSessionLengthEvent);
			
			switch ( IXBERO.Core.SingletonMonobehaviour<PELNEZAGameStats>.Instance.NumberOfTimesPlayed )
			{
				case 1:
					PELNEZA.Analytics.LogEventsWhenPassingThreshold(PELNEZA.Analytics.ConversionEventSession1SessionLength, oldMinutesPlayed, newMinutesPlayed);
					break;
				case 2:
					PELNEZA.Analytics.LogEventsWhenPassingThreshold(PELNEZA.Analytics.ConversionEventSession2SessionLength, oldMinutesPlayed, newMinutesPlayed);
					break;				
			}
		}
		
		private void SessionSecondsStepPlayed()
		{
			SecondsPlayedInThisSession += SessionSecondsStep;
		}
    }
}
