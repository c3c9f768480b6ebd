/*
 * Request to replace the WireGuard key pair of the record with the given Id; unlike Id, KeyPair is
 * not required.
 */
using MediatR;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Features.DedicatedIp.Commands;

public record UpdateWireGuardKeyPairCommand : IRequest
{
    public required int Id { get; init; }
    public Keypair KeyPair { get; init; }
}
