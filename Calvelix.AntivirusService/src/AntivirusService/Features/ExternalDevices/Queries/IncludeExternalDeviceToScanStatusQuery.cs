/*
 * Parameterless MediatR request whose handler answers with an IncludeExternalDeviceToScanStatus
 * value.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Queries;

public record IncludeExternalDeviceToScanStatusQuery : IRequest<IncludeExternalDeviceToScanStatus>;
