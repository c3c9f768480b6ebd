/*
 * Data-free signal event, mapped to an empty contract event.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class ThreatsReviewed : IEvent;
