/*
 * Data-free event published when an attempt to connect to the antivirus engine fails.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.EngineConnection.Events;

public class AntivirusEngineConnectionFailed : IEvent;
