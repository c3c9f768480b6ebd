using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.Contracts.ScheduledScans;

public record ScanSchedule
{
    public int Id { get; set; }

    public ScanType Type { get; set; }

    public string Days { get; set; }

    /// <summary>
    /// Nothing here bounds Hour or Minute, so any int is stored as given.
    /// </summary>
    public int Hour { get; set; }

    public int Minute { get; set; }

    public DateTime? EnabledAt { get; set; }

    public DateTime? LastTimeScheduled { get; set; }

    public DateTime? DelayedUntil { get; set; }

    /// <summary>
    /// Set while a delay has moved Hour and Minute; the user's own time is then kept in
    /// OriginalHour and OriginalMinute.
    /// </summary>
    public int? DelayHours { get; set; }

    public int? OriginalHour { get; set; }

    public int? OriginalMinute { get; set; }
}
