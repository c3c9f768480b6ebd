/*
 * Carries two independent flags, auto-start and start-minimized, both fixed once constructed.
 */
namespace Calvelix.Domain.Settings.Events;

public class StartWithOsChanged
{
    public StartWithOsChanged(bool isAutoStartOn, bool isStartMinimized)
    {
        IsAutoStartOn = isAutoStartOn;
        IsStartMinimized = isStartMinimized;
    }
    
    public bool IsAutoStartOn { get; }
    
    public bool IsStartMinimized { get; }
}
