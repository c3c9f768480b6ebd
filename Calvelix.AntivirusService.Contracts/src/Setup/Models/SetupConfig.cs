using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Contracts.Setup.Models;

/// <summary>
///     Setup configuration.
/// </summary>
public record SetupConfig
{
    /// <summary>
    ///     Gets license type should be used for first scan and realtime protection.
    /// </summary>
    public required LicenseType LicenseType { get; init; }

    /// <summary>
    ///     Gets if root certificate was approved by the user.
    /// </summary>
    public required bool IsRootCertificateApproved { get; init; }
}
