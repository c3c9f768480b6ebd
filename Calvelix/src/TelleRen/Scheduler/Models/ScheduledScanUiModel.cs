using System;
using System.Collections.ObjectModel;
using Caliburn.Micro;
using Calvelix.Domain.Antivirus;

namespace TelleRen.Scheduler.Models;

/// <summary>
/// A scheduled scan as the scheduler screens edit it. A new schedule has no id yet (0). IsEnabled
/// is null while an enable or disable call is pending.
/// </summary>
public class ScheduledScanUiModel : PropertyChangedBase
{
    private ScanType _scanType;
    private ObservableCollection<DayOfWeek> _days = new();
    private TimeSpan _time;
    private bool? _isEnabled;

    public int Id { get; init; }

    public bool IsNew => Id == 0;

    public ScanType ScanType
    {
        get => _scanType;
        set => Set(ref _scanType, value);
    }

    public ObservableCollection<DayOfWeek> Days
    {
        get => _days;
        set => Set(ref _days, value);
    }

    public TimeSpan Time
    {
        get => _time;
        set
        {
            if (Set(ref _time, value))
            {
                NotifyOfPropertyChange(nameof(Hour));
                NotifyOfPropertyChange(nameof(Minute));
            }
        }
    }

    public int Hour => Time.Hours;

    public int Minute => Time.Minutes;

    public bool? IsEnabled
    {
        get => _isEnabled;
        set => Set(ref _isEnabled, value);
    }

    /// <summary>
    /// Takes the schedule of another model of the same scan, keeping this instance (and its place
    /// in a list).
    /// </summary>
    public void UpdateWith(ScheduledScanUiModel other)
    {
        ScanType = other.ScanType;
        Days = other.Days;
        Time = other.Time;
        IsEnabled = other.IsEnabled;
    }
}
