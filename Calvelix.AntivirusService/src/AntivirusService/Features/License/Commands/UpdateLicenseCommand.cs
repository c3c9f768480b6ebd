/*
 * MediatR command with no response value that carries a license path and a LicenseType, both
 * required at creation.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Features.License.Commands;

public record UpdateLicenseCommand : IRequest
{
    public required string LicensePath { get; init; }
    public required LicenseType LicenseType { get; init; }
}
