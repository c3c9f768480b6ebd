using System;

namespace TelleRen.Setup.Options;

/// <summary>
/// Read from the "AntivirusSetup" section: how often a failing antivirus setup or update, and a
/// needed repair, are told to the user again.
/// </summary>
public record AntivirusSetupOptions
{
    public TimeSpan FailingUpdateNotificationInterval { get; init; }

    public TimeSpan RepairRequiredNotificationInterval { get; init; }
}
