/*
 * Event record whose only data is a required Purpose, a TwoFactorAuthenticationRequestPurpose
 * value from the service contracts.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record TwoFactorAuthenticationRequired : IEvent
{
    public required TwoFactorAuthenticationRequestPurpose Purpose { get; init; }
}
