/*
 * Marker message with no data; it does not carry the new size.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Window.Events;

[SuppressMessage("Design", "CA1040:Avoid empty interfaces")]
public sealed class WindowSizeChanged
{
}
