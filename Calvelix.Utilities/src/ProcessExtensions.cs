/*
 * Lets callers await a process's exit as a task, with optional cancellation or a timeout that
 * turns into a false result.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities
{
    public static class ProcessExtensions
    {
        public static Task WaitForExitAsync(this Process process, CancellationToken cancellationToken = default(CancellationToken))
        {
            var tcs = new TaskCompletionSource<Process>();
            // Exited is raised only when this is true, so it is set before the handler is
            // attached.
            process.EnableRaisingEvents = true;
            process.Exited += (sender, args) => tcs.TrySetResult(null);

            // A default token can never be cancelled, so no registration is needed.
            if (cancellationToken != default(CancellationToken))
            {
                cancellationToken.Register(() => tcs.TrySetCanceled());
            }

            return tcs.Task;
        }

        /// <summary>
        /// True when the process exits within the timeout, false when the timeout passes first.
        /// </summary>
        public static async Task<bool> WaitForExitAsync(this Process process, TimeSpan timeout)
        {
            // When the timeout elapses the token cancels the awaited task, which throws an
            // OperationCanceledException that is caught and reported as false.
            using var timeoutSource = new CancellationTokenSource(timeout);
            try
            {
                await process.WaitForExitAsync(timeoutSource.Token);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }
    }
}
