using System;
using System.Linq;
using TelleRen.Scheduler.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Requests;
using Calvelix.Infrastructure.Antivirus;
using Calvelix.Utilities;

namespace TelleRen.Scheduler.Mappers;

/// <summary>
/// Maps scheduled scans between the antivirus service contracts and the scheduler UI model.
/// </summary>
public static class ScheduledScanMapper
{
    public static ScheduledScanUiModel MapToUiModel(this ScheduledScanModel model)
    {
        return new ScheduledScanUiModel
        {
            Id = model.Id,
            ScanType = model.ScanType.ToDomain(),
            Days = (model.Days ?? Array.Empty<DayOfWeek>()).ToObservableCollection(),
            Time = new TimeSpan(model.Hour, model.Minute, 0),
            IsEnabled = model.IsEnabled
        };
    }

    public static ScheduledScanUiModel MapToUiModel(this ScanScheduleUpdated message)
    {
        return new ScheduledScanUiModel
        {
            Id = message.ScheduledScanId,
            ScanType = message.ScanType.ToDomain(),
            Days = (message.Days ?? Array.Empty<DayOfWeek>()).ToObservableCollection(),
            Time = new TimeSpan(message.Hour, message.Minute, 0),
            IsEnabled = message.IsEnabled
        };
    }

    /// <summary>
    /// The create request carries no id, and the update request adds one. IsEnabled is part of
    /// neither request.
    /// </summary>
    public static CreateScheduledScanRequest MapToCreateRequest(this ScheduledScanUiModel model)
    {
        return new CreateScheduledScanRequest
        {
            Type = model.ScanType.ToContract(),
            Days = model.Days.ToArray(),
            Hour = model.Hour,
            Minute = model.Minute
        };
    }

    public static UpdateScheduledScanRequest MapToUpdateRequest(this ScheduledScanUiModel model)
    {
        return new UpdateScheduledScanRequest
        {
            ScheduledScanId = model.Id,
            Type = model.ScanType.ToContract(),
            Days = model.Days.ToArray(),
            Hour = model.Hour,
            Minute = model.Minute
        };
    }
}
