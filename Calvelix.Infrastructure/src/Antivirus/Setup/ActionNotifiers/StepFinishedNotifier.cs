/*
 * Lets code outside the messaging path report a step's outcome by hand: each Invoke method raises
 * Finished with fixed reboot and reason values.
 */
using System;
using Calvelix.Domain.Antivirus;

// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers;

public class StepFinishedNotifier : IActionFinishedNotifier
{
    public event Action<StepFinishedResult>? Finished;

    /// <summary>
    /// There is nothing to detach here, because this notifier never subscribes to any source.
    /// </summary>
    public void Unsubscribe()
    {

    }

    public void InvokeFinishedSuccessfully()
    {
        Finished?.Invoke(new StepFinishedResult
        {
            WasSuccess = true,
            IsRebootNeeded = false,
            Reason = FailureReason.None,
        });
    }

    public void InvokeFinished(bool wasSuccess)
    {
        Finished?.Invoke(new StepFinishedResult
        {
            WasSuccess = wasSuccess,
            IsRebootNeeded = false,
            Reason = FailureReason.Unknown,
        });
    }

    /// <summary>
    /// WasSuccess is always false here, and the given reason is passed on unchanged.
    /// </summary>
    public void InvokeFinishedWithFailure(FailureReason failureReason)
    {
        Finished?.Invoke(new StepFinishedResult
        {
            WasSuccess = false,
            IsRebootNeeded = false,
            Reason = failureReason,
        });
    }
}
