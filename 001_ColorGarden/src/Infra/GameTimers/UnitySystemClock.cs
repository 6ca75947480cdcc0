/*
 * Raises OnUpdated with the elapsed time every intervalMs until the clock is released or
 * restarted.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Infra.GameTimers
{
    public class UnitySystemClock
    {
        private readonly int _intervalMs;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private int _run;

        public event Action<TimeSpan> OnUpdated;

        public UnitySystemClock(int intervalMs)
        {
            _intervalMs = intervalMs;
        }

        public async void StartStopWatch()
        {
            // Each start takes a new generation number. Release or another start changes _run, and
            // the loop exits after its current delay. With intervalMs 1000, ticks carry about 1 s,
            // 2 s and so on.
            var run = ++_run;
            _stopwatch.Restart();
            while (run == _run)
            {
                await Task.Delay(_intervalMs);
                // Rechecked after the delay so that no tick fires after Release.
                if (run == _run)
                    OnUpdated?.Invoke(_stopwatch.Elapsed);
            }
        }

        public void Release()
        {
            _run++;
            _stopwatch.Stop();
        }
    }
}
