using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.DedicatedIp.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Infrastructure.Features.DedicatedIp.Clients;

/// <summary>
/// Records are keyed by the int id that InsertDedicatedIpData returns. Keep that id, since every
/// update and delete takes it. GetDedicatedData is overloaded on string userId and int id, so the
/// argument type alone picks the lookup. Each update method changes one field and, per its docs,
/// fails for an unknown id. DeleteDedicatedIpData does not fail on an unknown id.
/// UpdateWireGuardKeyPair and UpdateOpenVpnCredentials default their second argument to null, so a
/// call with only an id sends null. Only the get, insert and migrate calls return a Result. The
/// rest return plain tasks.
/// </summary>
public interface IDedicatedIpSensitiveStorageClient
{
    /// <summary>
    /// Get dedicated data by UserId
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>  
    Task<Result<DedicatedIpSensitiveData>> GetDedicatedData(string userId);

    /// <summary>
    /// Get dedicated data by Id
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>  
    Task<Result<DedicatedIpSensitiveData>> GetDedicatedData(int id);

    /// <summary>
    /// Add new dedicated ip sensitive data to hub.
    /// </summary>
    /// <returns>Result with generated Id if successfully added.</returns>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>   
    Task<Result<int>> InsertDedicatedIpData(string userId, string token, bool isAnonymous, global::System.DateTime expirationDate);

    /// <summary>
    /// Update only wireguard key pair for exact dedicated ip sensitive data.
    /// Will throw an error if no data with such id were found.
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception> 
    Task UpdateWireGuardKeyPair(int id, Keypair keyPair = null);

    /// <summary>
    /// Update only open VPN credentials for exact dedicated ip sensitive data.
    /// Will throw an error if no data with such id were found.
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception> 
    Task UpdateOpenVpnCredentials(int id, ServiceCredentials serviceCredentials = null);

    /// <summary>
    /// Update only expiration date for exact dedicated ip sensitive data.
    /// Will throw an error if no data with such id were found.
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception> 
    Task UpdateExpirationDate(int id, global::System.DateTime expirationDate);

    /// <summary>
    /// Update only is anonymous flag for exact dedicated ip sensitive data.
    /// Will throw an error if no data with such id were found.
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task UpdateIsAnonymous(int id, bool isAnonymous);

    /// <summary>
    /// Remove dedicated ip sensitive data for exact id.
    /// No error from here if data was not found.
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task DeleteDedicatedIpData(int id);

    /// <summary>
    /// Migrate old dedicated ip sensitive data to new one.
    /// </summary>
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task<Result<bool>> MigrateOldData(List<DedicatedIpSensitiveData> oldDipDataToServiceContract);
}
