/*
 * Pairs a start-failure reason with its exception; both are fixed by the constructor and read-only
 * afterwards.
 */
using TelleRen.Core.Contracts.RealtimeProtection.Models;

namespace TelleRen.Core.Contracts.RealtimeProtection.Events;

/// <summary>
/// Record equality compares Exception by reference, because Exception doesn't override Equals.
/// </summary>
public record RealtimeProtectionStartFailed
{
    public RealtimeProtectionStartFailed(RealtimeProtectionStartFailureReason failureReason, Exception exception)
    {
        FailureReason = failureReason;
        Exception = exception;
    }

    public RealtimeProtectionStartFailureReason FailureReason { get; }
    public Exception Exception { get; }
}
