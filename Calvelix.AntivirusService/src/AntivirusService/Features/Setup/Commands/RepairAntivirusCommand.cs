/*
 * A MediatR request with no response value that carries the license file path, license type and
 * root-certificate approval used for a repair.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Features.Setup.Commands
{
    public record RepairAntivirusCommand : IRequest
    {
        public required string LicensePath { get; init; }
        public required bool IsRootCertificateApproved { get; init; }
        public required LicenseType LicenseType { get; init; }
    }
}
