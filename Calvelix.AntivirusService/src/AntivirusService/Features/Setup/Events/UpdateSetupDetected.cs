/*
 * An event carrying the license type and root-certificate approval, the same values the setup and
 * repair commands require.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Setup.Events
{
    public record UpdateSetupDetected : IEvent
    {
        public required LicenseType LicenseType { get; init; }
        public required bool IsRootCertificateApproved { get; init; }
    }


}
