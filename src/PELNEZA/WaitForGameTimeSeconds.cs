using IXBERO.Scheduling;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Waits in a coroutine until the game clock (Timing.GameTime) has gone on by the seconds.
    /// </summary>
    public class WaitForGameTimeSeconds : CustomYieldInstruction
    {
        private readonly double _end;

        public WaitForGameTimeSeconds(double seconds)
        {
            _end = Timing.GameTime + seconds;
        }

        public override bool keepWaiting
        {
            get { return Timing.GameTime < _end; }
        }
    }
}
