/*
 * Parameterless MediatR request whose handler must answer with a LicenseType value.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Features.License.Queries;

public record LicenseTypeQuery : IRequest<LicenseType>;
