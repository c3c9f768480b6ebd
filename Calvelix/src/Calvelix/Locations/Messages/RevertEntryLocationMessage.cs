/*
 * Message with no data; its arrival alone signals listeners to act.
 */
namespace Calvelix.Locations.Messages
{
    public class RevertEntryLocationMessage
    {
    }
}
