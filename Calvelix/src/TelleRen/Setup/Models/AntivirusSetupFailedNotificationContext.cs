namespace TelleRen.Setup.Models;

using System;
using Calvelix.Domain.Antivirus;

/// <summary>
/// A notification context describing a failed antivirus setup.
/// </summary>
public record AntivirusSetupFailedNotificationContext
{
    /// <summary>
    /// Indicator whether a reboot is needed to complete the antivirus setup or not.
    /// </summary>
    public required bool IsRebootNeeded { get; init; }

    /// <summary>
    /// Indicator whether the setup attempt is performed for an already configured Antivirus or not.
    /// </summary>
    public required bool IsUpdate { get; init; }

    /// <summary>
    /// The reason why the antivirus setup failed.
    /// </summary>
    public required FailureReason Reason { get; init; }

    /// <summary>
    /// The reason of a previous setup failure coupled with the time when it happened.
    /// </summary>
    public required (FailureReason Reason, DateTime When) PreviousSetupDetails { get; init; }
}
