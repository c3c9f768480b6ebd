/*
 * Request to replace the OpenVPN credentials of the dedicated-IP record with the given Id; the
 * handler maps them to the repository's model before saving.
 */
using MediatR;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;

namespace Calvelix.Service.Features.DedicatedIp.Commands;

public record UpdateOpenVpnCredentialsCommand : IRequest
{
    public required int Id { get; init; }
    public required ServiceCredentials ServiceCredentials { get; init; }
}
