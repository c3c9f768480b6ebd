namespace TelleRen.Setup.Models;

using System;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Domain.Antivirus.Setup.Models;

/// <summary>
/// The model describing a failed antivirus setup.
/// </summary>
public record AntivirusSetupFailedModel
{
    /// <summary>
    /// Indicator whether a reboot is needed to complete the antivirus setup or not.
    /// </summary>
    public required bool IsRebootNeeded { get; init; }

    /// <summary>
    /// The reason for the setup of the Antivirus.
    /// </summary>
    public required SetupReason SetupReason { get; init; }

    /// <summary>
    /// The reason why the antivirus setup failed.
    /// </summary>
    public required FailureReason Reason { get; init; }

    /// <summary>
    /// The antivirus setup step at which the setup failed.
    /// </summary>
    public required AntivirusSetupStep FailureStep { get; init; }

    /// <summary>
    /// The reason of a previous setup failure coupled with the time when it happened.
    /// </summary>
    public required (FailureReason Reason, DateTime When) PreviousSetupDetails { get; init; }
}
