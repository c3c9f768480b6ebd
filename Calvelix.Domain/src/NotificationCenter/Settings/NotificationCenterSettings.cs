/*
 * Two mutable flags that record whether the logged-in and connected events have been sent.
 */
namespace Calvelix.Domain.NotificationCenter.Settings;

public class NotificationCenterSettings
{
    public bool IsLoggedInEventSent { get; set; }
    public bool IsConnectedEventSent { get; set; }
}
