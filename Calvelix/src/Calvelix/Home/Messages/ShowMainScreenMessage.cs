/*
 * Message with no data; its type alone signals the request.
 */
namespace Calvelix.Home.Messages
{
    public sealed class ShowMainScreenMessage
    {
    }
}
