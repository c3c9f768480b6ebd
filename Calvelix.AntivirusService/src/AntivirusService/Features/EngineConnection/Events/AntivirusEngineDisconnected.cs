/*
 * Data-free event published when the connector reports the engine disconnected.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.EngineConnection.Events;

public class AntivirusEngineDisconnected : IEvent;
