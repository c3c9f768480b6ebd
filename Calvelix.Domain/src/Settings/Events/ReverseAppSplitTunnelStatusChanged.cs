/*
 * Carries one on/off flag, fixed at construction and read-only afterwards.
 */
namespace Calvelix.Domain.Settings.Events;

public class ReverseAppSplitTunnelStatusChanged
{
    public ReverseAppSplitTunnelStatusChanged(bool isOn)
    {
        IsOn = isOn;
    }
    
    public bool IsOn { get; }
}
