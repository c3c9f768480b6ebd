/*
 * Event with no payload, signalling that the scan exclusions have changed.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events;

public record ScanExclusionsChanged : IEvent;
