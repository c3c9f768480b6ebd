/*
 * Field-less messaging event; subscribers learn of the resumption from its type alone.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public record RealtimeProtectionResumed : IEvent;
