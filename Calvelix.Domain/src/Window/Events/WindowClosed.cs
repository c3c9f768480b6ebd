/*
 * Memberless message class; only its type carries meaning.
 */
namespace Calvelix.Domain.Window.Events
{
    public class WindowClosed
    {
    }
}
