/*
 * A MediatR request with no parameters whose handler yields an AvailableDomain.
 */
using MediatR;
using Calvelix.Service.Features.RestrictedMode.Models;

namespace Calvelix.Service.Features.RestrictedMode.Queries;

public record GetAvailableDomainQuery : IRequest<AvailableDomain>
{
}
