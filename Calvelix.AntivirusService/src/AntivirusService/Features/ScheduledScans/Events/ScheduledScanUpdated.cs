/*
 * Immutable internal event holding a scheduled scan's new settings: which scan, its type, the
 * weekdays, the time of day and whether it is enabled.
 */
using System;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public class ScheduledScanUpdated(
    int scheduledScanId,
    ScanType scanType,
    DayOfWeek[] days,
    int hour,
    int minute,
    bool isEnabled
) : IEvent
{
    public int ScheduledScanId { get; } = scheduledScanId;

    public ScanType ScanType { get; } = scanType;

    /// <summary>
    /// The array reference is stored as passed, so later changes to that array's contents also show
    /// through this event.
    /// </summary>
    public DayOfWeek[] Days { get; } = days;

    public int Hour { get; } = hour;

    public int Minute { get; } = minute;

    public bool IsEnabled { get; } = isEnabled;
}
