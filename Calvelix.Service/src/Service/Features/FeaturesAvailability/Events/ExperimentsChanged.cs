/*
 * Event with no payload, announcing that stored experiments were updated.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.FeaturesAvailability.Events;

public record ExperimentsChanged : IEvent;
