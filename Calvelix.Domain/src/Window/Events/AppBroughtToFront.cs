/*
 * Empty marker class; only its type carries meaning as a message.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Window.Events;

[SuppressMessage("Design", "CA1040:Avoid empty interfaces")]
public sealed class AppBroughtToFront
{
}
