using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Timing;

public class Awaiter : IAwaiter
{
    /// <summary>
    /// A timeout of -1 ms never completes; other negative timeouts throw.
    /// </summary>
    public Task WaitFor(TimeSpan timeout) => Task.Delay(timeout);
}
