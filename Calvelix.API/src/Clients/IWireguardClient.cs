using FluentResults;
using Calvelix.API.Models.WireguardKeys;

namespace Calvelix.API.Clients;

public interface IWireguardClient
{
    /// <summary>
    /// Registers the public key; failed attempts are retried and reported through onRetry
    /// (exception, wait before the next attempt, attempt number). Throws once every attempt failed.
    /// </summary>
    Task<PublicKeyResponse> PostPublicKey(string publicKey, Action<Exception, TimeSpan, int> onRetry,
        CancellationToken cancellationToken = default);

    Task<Result> ValidatePublicKey(string publicKey, CancellationToken cancellationToken = default);
}
