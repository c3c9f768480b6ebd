/*
 * Carries one step's outcome from a notifier to SetupStep. PreviousSetupDetails holds its default
 * tuple unless it is set.
 */
using System;
using Calvelix.Domain.Antivirus;

// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers;

public class StepFinishedResult
{
    public required bool WasSuccess { get; init; }
    public required bool IsRebootNeeded { get; init; }
    public required FailureReason Reason { get; init; }
    public Exception? Exception { get; init; }
    public (FailureReason FailureReason, DateTime FinishedAt) PreviousSetupDetails { get; init; }
}
