/*
 * Tracks play time for the game state: each frame, Update adds unscaled frame time to two timers,
 * so pausing or slowing time does not affect the count. It credits the session seconds counter in
 * steps of 11 and, every 60 seconds, the total and session minute counts. Totals are read and
 * written through GetValue and SetValue under the key constants and are zeroed by OnNewGameState.
 * Start clears the session counters.
 */
using UnityEngine;

namespace LanvoRix
{
    public abstract class GameState : DailyAbstractState<GameState>
    {
        private const int SessionSecondsStep = 11;
        public const string TotalMinutesPlayedKey = "TotalMinutesPlayed";
        public const string TotalFiveMinuteSessionsKey = "TotalFiveMinuteSessions";


        private float _secondsTimer = 0;
        private float _minuteTimerInSeconds = 0;

        public int MinutesPlayedInThisSession
        { get; protected set; }
        public int SecondsPlayedInThisSession
        { get; protected set; }
        public long TotalMinutesPlayed
        {
            get { return GetValue(TotalMinutesPlayedKey, 0L); }
            protected set { SetValue(TotalMinutesPlayedKey, value); }
        }
        public long TotalFiveMinuteSessions
        {
            get { return GetValue(TotalFiveMinuteSessionsKey, 0L); }
            protected set { SetValue(TotalFiveMinuteSessionsKey, value); }
        }

        protected override void Start()
        {
            base.Start();
            MinutesPlayedInThisSession = 0;
            SecondsPlayedInThisSession = 0;
        }
        protected override void OnNewGameState()
        {
            TotalMinutesPlayed = 0;
            TotalFiveMinuteSessions = 0;
        }
        private void Update()
        {
            _secondsTimer += Time.unscaledDeltaTime;
            _minuteTimerInSeconds += Time.unscaledDeltaTime;
            // The modulo keeps leftover time instead of zeroing it, so a timer at 11.3 carries 0.3
            // into the next step. A frame long enough to push the timer to 25 still credits only
            // one step and keeps 3.
            if (_secondsTimer > SessionSecondsStep)
            {
                SessionSecondsStepPlayed();
                _secondsTimer %= SessionSecondsStep;
            }
            if (_minuteTimerInSeconds > 60)
            {
                MinutePlayed();
                _minuteTimerInSeconds %= 60;
            }
        }

        private void MinutePlayed()
        {
            TotalMinutesPlayed++;
            MinutesPlayedInThisSession++;
            // Equality means each session adds at most one five-minute session, on the minute its
            // count reaches 5.
            if (MinutesPlayedInThisSession == 5)
            {
                TotalFiveMinuteSessions++;
            }
        }
        private void SessionSecondsStepPlayed()
        {
            SecondsPlayedInThisSession += SessionSecondsStep;
        }
    }
}
