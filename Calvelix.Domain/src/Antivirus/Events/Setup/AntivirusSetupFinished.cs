/*
 * Immutable record reporting the outcome of an antivirus setup run, including reboot need, reason
 * and last step executed; every property is required, so each initializer must set all of them.
 */
namespace Calvelix.Domain.Antivirus.Events.Setup;

using System;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Domain.Antivirus.Setup.Models;

public record AntivirusSetupFinished
{
    public required bool WasSuccess { get; init; }
    public required bool IsRebootNeeded { get; init; }
    public required SetupReason SetupReason { get; init; }
    public required FailureReason Reason { get; init; }
    public required AntivirusSetupStep LastStepExecuted { get; init; }

    /// <summary>
    /// Tuple of a failure reason and its timestamp for the previous setup run.
    /// </summary>
    public required (FailureReason Reason, DateTime Timestamp) PreviousSetupDetails { get; init; }
}
