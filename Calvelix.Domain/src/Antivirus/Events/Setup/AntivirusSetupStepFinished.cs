/*
 * Immutable record reporting the result of one antivirus setup step; Step, WasSuccess,
 * IsRebootNeeded and Exception must be set, the rest are optional.
 */
namespace Calvelix.Domain.Antivirus.Events.Setup;

using System;
using Calvelix.Domain.Antivirus.Setup;

public record AntivirusSetupStepFinished
{
    public required AntivirusSetupStep Step { get; init; }
    public required bool WasSuccess { get; init; }
    public required bool IsRebootNeeded { get; init; }
    /// <summary>
    /// When omitted, this takes the enum's zero value.
    /// </summary>
    public FailureReason Reason { get; init; }
    public required Exception Exception { get; init; }
    /// <summary>
    /// When omitted, this tuple holds the default FailureReason and DateTime.MinValue.
    /// </summary>
    public (FailureReason Reason, DateTime Timestamp) PreviousSetupDetails { get; init; }
}
