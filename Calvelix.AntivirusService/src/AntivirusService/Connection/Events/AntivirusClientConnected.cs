/*
 * Marker event with no data, identifying an antivirus client connection.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Connection.Events
{
    public class AntivirusClientConnected : IEvent
    {
    }
}
