/*
 * Declares an empty sealed class that has no fields or members.
 */
namespace Calvelix.Domain.Window.Events
{
    public sealed class WindowSizeChanged { }
}
