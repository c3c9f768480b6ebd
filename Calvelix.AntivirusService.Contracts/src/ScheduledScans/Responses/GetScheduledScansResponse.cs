/*
 * Wraps an array of ScheduledScanModel entries, which stays null unless it is assigned.
 */
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Responses;

public class GetScheduledScansResponse
{
    public ScheduledScanModel[] ScheduledScans { get; set; }
}
