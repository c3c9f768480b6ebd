/*
 * Field-less MediatR request whose handler returns the current service credentials.
 */
using MediatR;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Models;

namespace Calvelix.Service.Features.VpnConnection.Queries;

public record ServiceCredentialsQuery : IRequest<ServiceCredentials>;
