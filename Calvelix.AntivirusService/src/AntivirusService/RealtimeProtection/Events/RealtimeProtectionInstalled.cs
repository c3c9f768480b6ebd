/*
 * Marker event with no data; the type alone carries its meaning.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionInstalled: IEvent
    {
        public RealtimeProtectionInstalled()
        {
        }
    }
}
