/*
 * A MediatR request with no response value whose required members match RepairAntivirusCommand's,
 * so callers must set all three.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Features.Setup.Commands;

public record SetupAntivirusCommand : IRequest
{
    public required string LicensePath { get; init; }
    public required bool IsRootCertificateApproved { get; init; }
    public required LicenseType LicenseType { get; init; }
}
