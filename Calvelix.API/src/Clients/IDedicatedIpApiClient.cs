using Calvelix.API.Models;
using Calvelix.API.Models.DedicatedIp;

namespace Calvelix.API.Clients;

public interface IDedicatedIpApiClient
{
    Task<ApiResponse<DedicatedIpInfo>> GetInfo();

    Task<ApiResponse<DedicatedIpInfo>> GetInfoByToken(string token);

    Task<DedicatedIpServiceCredentials> GetServiceCredentials(string token);

    /// <summary>
    /// The public key is registered together with its expiration date. ValidatePublicKey checks the
    /// same three values.
    /// </summary>
    Task<DedicatedIpPublicKeyResponse> SendPublicKey(string publicKey, string token, DateTime expirationDate);

    Task<bool> ValidatePublicKey(string publicKey, string token, DateTime expirationDate);

    Task<ApiResponse<DedicatedIpInfo>> ExtendToken(string token);
}
