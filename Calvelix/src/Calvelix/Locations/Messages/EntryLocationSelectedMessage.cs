/*
 * Empty message type; only its type carries meaning to whoever handles it.
 */
namespace Calvelix.Locations.Messages;

public class EntryLocationSelectedMessage
{
}
