/*
 * Immutable result holding auth and renew token strings; the nullable Error must still be assigned
 * explicitly when the object is created.
 */
using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.ServiceContracts.Authentication.Responses;

public record LoginResponse
{
    public required string AuthToken { get; init; }
    public required string RenewToken { get; init; }
    public required LoginError? Error { get; init; }
}
