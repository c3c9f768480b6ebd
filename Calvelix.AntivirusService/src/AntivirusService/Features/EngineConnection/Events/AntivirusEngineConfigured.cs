/*
 * Payload-free record implementing IEvent, so its type alone carries the meaning for subscribers.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.EngineConnection.Events;

public record AntivirusEngineConfigured : IEvent;
