/*
 * Cancels a token source and swallows any exception, such as one from a disposed source or from a
 * callback that throws.
 */
using System.Threading;

namespace Calvelix.Utilities.Extensions;

public static class CancellationTokenSourceExtensions
{
    public static void TryCancel(this CancellationTokenSource source)
    {
        try
        {
            source.Cancel();
        }
        catch
        {
            // Ignored
        }
    }
}
