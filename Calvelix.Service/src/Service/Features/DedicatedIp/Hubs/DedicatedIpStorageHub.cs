/*
 * Implements the dedicated IP storage hub contract by turning each call into a MediatR query or
 * command and returning the handler's answer unchanged. The hub keeps no state besides the
 * mediator, so reads, inserts, per-field updates, deletion and bulk migration all depend on the
 * handlers registered for these request types.
 */
using MediatR;
using Calvelix.ServiceContracts.DedicatedIp.Hubs;
using Calvelix.ServiceContracts.DedicatedIp.Models;
using Calvelix.Service.Features.DedicatedIp.Queries;
using Calvelix.Service.Features.DedicatedIp.Commands;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Features.DedicatedIp.Hubs;

public class DedicatedIpStorageHub : IDedicatedIpStorageHub
{
  private readonly IMediator _mediator;

  public DedicatedIpStorageHub(IMediator mediator)
  {
    _mediator = mediator;
  }

  /// <summary>
  /// The nullable result is passed straight through, so callers must handle a null coming back from
  /// the query handler.
  /// </summary>
  public async Task<DedicatedIpSensitiveData?> GetDedicatedDataByUserId(string userId)
  {
    return await _mediator.Send(new DedicatedDataByUserIdQuery { UserId = userId });
  }

  public async Task<DedicatedIpSensitiveData?> GetDedicatedDataById(int id)
  {
    return await _mediator.Send(new DedicatedDataByIdQuery { Id = id });
  }

  public async Task<int> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate)
  {
    return await _mediator.Send(new InsertDedicatedIpDataCommand{ UserId = userId, Token = token, IsAnonymous = isAnonymous, ExpirationDate = expirationDate });
  }

  /// <summary>
  /// Calling without a key pair sends a command whose KeyPair is null; what that means for the
  /// stored keys is decided by the handler.
  /// </summary>
  public async Task UpdateWireGuardKeyPair(int id, Keypair? keyPair = null)
  {
    await _mediator.Send(new UpdateWireGuardKeyPairCommand { Id = id, KeyPair = keyPair });
  }

  public async Task UpdateOpenVpnCredentials(int id, ServiceCredentials? serviceCredentials = null)
  {
    await _mediator.Send(new UpdateOpenVpnCredentialsCommand { Id = id, ServiceCredentials = serviceCredentials });
  }

  public async Task UpdateExpirationDate(int id, DateTime expirationDate)
  {
    await _mediator.Send(new UpdateExpirationDateCommand { Id = id, ExpirationDate = expirationDate });
  }

  public async Task UpdateIsAnonymous(int id, bool isAnonymous)
  {
    await _mediator.Send(new UpdateIsAnonymousCommand { Id = id, IsAnonymous = isAnonymous });
  }

  public async Task DeleteDedicatedIpData(int id)
  {
    await _mediator.Send(new DeleteDedicatedIpDataCommand { Id = id });
  }

    /// <summary>
    /// Sends the whole list as one command and returns the handler's success flag.
    /// </summary>
    public async Task<bool> MigrateOldDipData(List<DedicatedIpSensitiveData> oldDipData)
    {
        return await _mediator.Send(new MigrateOldDipDataCommand { OldDipData = oldDipData });
    }
}
