using FluentResults;
using Calvelix.API.Models;

namespace Calvelix.API.Clients;

public interface ITokenClient
{
    /// <summary>
    /// Exchanges the renew token for a new token pair.
    /// </summary>
    Task<Result<TokenPair>> GetRenewedAccessToken(string renewToken, CancellationToken cancellationToken = default);
}
