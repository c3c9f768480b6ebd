/*
 * MediatR request carrying a user's token, anonymity flag and expiration date for a new dedicated
 * IP record; its handler answers with an int that the storage hub hands back to callers.
 */
using MediatR;
using Calvelix.ServiceContracts.DedicatedIp.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Features.DedicatedIp.Commands;

public record InsertDedicatedIpDataCommand : IRequest<int>
{
  public required string UserId { get; init; }
  public required string Token { get; init; }
  public required bool IsAnonymous { get; init; }
  public required DateTime ExpirationDate { get; init; }
}
