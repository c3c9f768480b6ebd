namespace Calvelix.Service.Features.Authentication.Events;

/// <summary>
/// Published by TokenRenewalService when the API refuses to renew the token; carries no data.
/// </summary>
public record AuthTokenRenewalFailed : IEvent;
