/*
 * Immutable message holding the new on/off state for app split tunnelling.
 */
namespace Calvelix.Domain.Settings.Events;

public class AppSplitTunnelStatusChanged
{
    public AppSplitTunnelStatusChanged(bool isOn)
    {
        IsOn = isOn;
    }

    public bool IsOn { get; }
}
