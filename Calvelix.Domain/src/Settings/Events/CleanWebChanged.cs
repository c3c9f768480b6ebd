/*
 * Immutable message holding the new on/off state of CleanWeb.
 */
namespace Calvelix.Domain.Settings.Events;

public class CleanWebChanged
{
    public CleanWebChanged(bool isOn)
    {
        IsOn = isOn;
    }

    public bool IsOn { get; }
}
