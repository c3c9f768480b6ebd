using System;

namespace TelleRen.Common.Options;

/// <summary>
/// Read from the "AntivirusOptions" section: whether protection history items open their details,
/// and when the notice about the redesigned antivirus screens is shown (how long after start, and
/// how long before it is shown again).
/// </summary>
public record AntivirusOptions
{
    public bool AreHistoryItemsClickable { get; init; }

    public TimeSpan AntivirusRedesignNotificationDelay { get; init; }

    public TimeSpan AntivirusRedesignNotificationInterval { get; init; }
}
