/*
 * Parameterless MediatR request whose handler must answer with a LicenseStatusResponse.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.License.Responses;

namespace Calvelix.AntivirusService.Features.License.Queries;

public record LicenseStatusQuery : IRequest<LicenseStatusResponse>;
