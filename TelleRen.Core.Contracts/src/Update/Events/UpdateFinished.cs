/*
 * Holds an update's result, failure reason, system-update flag and finish time, each set once by
 * the constructor.
 */
using TelleRen.Core.Contracts.Update.Models;

namespace TelleRen.Core.Contracts.Update.Events;

/// <summary>
/// A class, not a record, so equal values don't make two instances equal.
/// </summary>
public class UpdateFinished
{
    public UpdateFinished(UpdateResult result, UpdateFailureReason failureReason, bool isSystemUpdate, DateTime finishedAt)
    {
        Result = result;
        FailureReason = failureReason;
        IsSystemUpdate = isSystemUpdate;
        FinishedAt = finishedAt;
    }

    public UpdateResult Result { get; }
    public UpdateFailureReason FailureReason { get; }
    public bool IsSystemUpdate { get; }
    public DateTime FinishedAt { get; }
}
