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
            // Exited fires only with raising events enabled, and the task then completes with a
            // null result.
            process.EnableRaisingEvents = true;
            process.Exited += (sender, args) => tcs.TrySetResult(null);

            // The default token cannot cancel, so no registration is made.
            if (cancellationToken != default(CancellationToken))
            {
                cancellationToken.Register(tcs.SetCanceled);
            }

            return tcs.Task;
        }
    }
}
