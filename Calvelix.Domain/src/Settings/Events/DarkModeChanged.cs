/*
 * Immutable message holding the new on/off state of dark mode.
 */
namespace Calvelix.Domain.Settings.Events;

public class DarkModeChanged
{
    public DarkModeChanged(bool isOn)
    {
        IsOn = isOn;
    }

    public bool IsOn { get; }
}
