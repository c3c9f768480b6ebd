/*
 * Memberless event record. Record equality makes every instance equal.
 */
namespace Calvelix.Domain.Network.Events;

public record NetworkProfileChanged;
