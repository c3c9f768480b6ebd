/*
 * Positional record whose constructor argument IsOn becomes an init-only property that record
 * equality compares by value.
 */
namespace Calvelix.Domain.Settings.Events;

public record ListenIpRotatorChanged(bool IsOn);
