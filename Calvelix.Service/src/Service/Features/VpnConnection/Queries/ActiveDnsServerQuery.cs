/*
 * Empty MediatR request whose handler returns the DNS server addresses currently in use.
 */
using MediatR;
using System.Net;

namespace Calvelix.Service.Features.VpnConnection.Queries;

public record ActiveDnsServerQuery : IRequest<IPAddress[]>;
