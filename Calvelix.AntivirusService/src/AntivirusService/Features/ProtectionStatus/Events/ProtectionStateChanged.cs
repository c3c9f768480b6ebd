/*
 * IEvent record with no properties, so every instance compares equal to another.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Events;

public record ProtectionStateChanged : IEvent;
