/*
 * Turns blocking waits on reset events into tasks by running each wait on a thread-pool thread. A
 * timeout of -1 waits without limit. The task's result is false when the timeout elapses before
 * the event is set.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities
{
    public static class WaitEventExtensions
    {
        public static Task<bool> WaitAsync(this ManualResetEventSlim manualEvent, int millisecondsTimeout = -1)
        {
            return Task.Run(() => manualEvent.Wait(millisecondsTimeout));
        }

        public static Task<bool> WaitAsync(this ManualResetEventSlim manualEvent, CancellationToken token, int millisecondsTimeout = -1)
        {
            return Task.Run(() => manualEvent.Wait(millisecondsTimeout, token), token);
        }

        public static Task<bool> WaitAsync(this AutoResetEvent autoEvent, int millisecondsTimeout = -1)
        {
            return Task.Run(() => autoEvent.WaitOne(millisecondsTimeout));
        }
    }
}
