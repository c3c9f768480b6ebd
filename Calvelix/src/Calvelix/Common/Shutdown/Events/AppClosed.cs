/*
 * Declares an empty record with no data, so any two instances compare equal.
 */
namespace Calvelix.Common.Shutdown.Events;

public record AppClosed;
