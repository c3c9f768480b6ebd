using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

/// <summary>
/// Published after the stored feature flags were updated; carries no data, so handlers read the
/// flags they need.
/// </summary>
public record AntivirusFeatureAvailabilityUpdated : IEvent;
