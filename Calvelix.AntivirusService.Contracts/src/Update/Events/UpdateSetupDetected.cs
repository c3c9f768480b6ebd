using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Contracts.Update.Events;

/// <summary>
/// Both members are required, so every instance states the setup's license type and certificate
/// approval.
/// </summary>
public record UpdateSetupDetected
{
    /// <summary>
    ///     Gets license type which was used for setup process.
    /// </summary>
    public required LicenseType LicenseType { get; init; }

    /// <summary>
    ///     Gets whether root certificate had been approved or not during used setup process.
    /// </summary>
    public required bool IsRootCertificateApproved { get; init; }
}
