/*
 * Data-free event type that AutoDeleteController's scheduler is created for.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class QuarantineAutoDeleteIntervalPassed : IEvent;
