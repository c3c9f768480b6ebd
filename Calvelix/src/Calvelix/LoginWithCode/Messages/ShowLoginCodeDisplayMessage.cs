/*
 * Marker message with no data; its type alone carries the meaning.
 */
namespace Calvelix.LoginWithCode.Messages
{
    public sealed class ShowLoginCodeDisplayMessage
    {
    }
}
