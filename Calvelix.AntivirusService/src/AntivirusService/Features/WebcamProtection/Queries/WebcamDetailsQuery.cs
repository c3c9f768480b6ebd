/*
 * Request with no parameters whose MediatR handler returns WebcamDetails.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Queries;

public record WebcamDetailsQuery : IRequest<WebcamDetails>
{
}
