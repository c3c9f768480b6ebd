/*
 * Data-less event; its mapper returns an empty contract object.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionStartFailed: IEvent
    {
        public RealtimeProtectionStartFailed()
        {
        }
    }
}
