/*
 * Carries no data; the record's type alone signals the condition, through IEvent.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;

public record HangingScanDetected : IEvent;
