/*
 * Parameterless MediatR command whose handler returns no response value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.License.Commands;

public record FailLicenseUpdateCommand : IRequest;
