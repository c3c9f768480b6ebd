/*
 * A message type with no data; its type alone is the whole message.
 */
namespace Calvelix.Common.Messages
{
    public sealed class BrowserMessageShowed
    {
    }
}
