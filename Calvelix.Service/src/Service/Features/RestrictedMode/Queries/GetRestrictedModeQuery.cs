/*
 * Parameterless request that asks for the current RestrictedMode model.
 */
using MediatR;

using Calvelix.Service.Features.RestrictedMode.Models;

namespace Calvelix.Service.Features.RestrictedMode.Queries
{
    public record GetRestrictedModeQuery : IRequest<Models.RestrictedMode>;
}
