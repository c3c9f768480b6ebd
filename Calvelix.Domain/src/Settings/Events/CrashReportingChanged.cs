/*
 * Immutable message holding the new on/off state of crash reporting.
 */
namespace Calvelix.Domain.Settings.Events;

public class CrashReportingChanged
{
    public CrashReportingChanged(bool isOn)
    {
        IsOn = isOn;
    }

    public bool IsOn { get; }
}
