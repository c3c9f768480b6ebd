/*
 * Record with no members: its type alone is the signal, and all instances compare equal.
 */
namespace Calvelix.Common.Shutdown.Events;

public record AppHidden;
