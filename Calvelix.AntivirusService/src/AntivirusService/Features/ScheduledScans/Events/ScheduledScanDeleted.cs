/*
 * Internal event recording the removal of a scheduled scan by its type; the value is fixed once
 * the event is constructed.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public class ScheduledScanDeleted(ScanType type) : IEvent
{
    public ScanType Type { get; } = type;
}
