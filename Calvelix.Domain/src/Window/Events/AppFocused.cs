/*
 * Memberless record; its type alone signals the event to handlers.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Window.Events;

[SuppressMessage("Design", "CA1040:Avoid empty interfaces")]
public record AppFocused;
