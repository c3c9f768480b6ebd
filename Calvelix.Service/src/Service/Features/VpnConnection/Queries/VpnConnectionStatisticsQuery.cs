/*
 * Empty MediatR request for the downloaded and uploaded byte totals of the VPN.
 */
using MediatR;
using Calvelix.Service.Features.VpnConnection.Queries.Responses;

namespace Calvelix.Service.Features.VpnConnection.Queries;

public record VpnConnectionStatisticsQuery : IRequest<VpnConnectionStatisticsQueryResponse>;
