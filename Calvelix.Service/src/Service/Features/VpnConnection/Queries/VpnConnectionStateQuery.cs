/*
 * Empty MediatR request asking for the current VPN connection state.
 */
using MediatR;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Queries;

public record VpnConnectionStateQuery : IRequest<VpnConnectionState>;
