/*
 * Wraps one read-only on/off flag supplied at construction.
 */
namespace Calvelix.Domain.Settings.Events;

public class WebsitesSplitTunnelStatusChanged
{
    public WebsitesSplitTunnelStatusChanged(bool isOn)
    {
        IsOn = isOn;
    }
    
    public bool IsOn { get; }
}
