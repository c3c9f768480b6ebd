/*
 * Event with no properties; its type alone reports a realtime protection start failure.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class RealtimeProtectionStartFailed
    {
    }
}
