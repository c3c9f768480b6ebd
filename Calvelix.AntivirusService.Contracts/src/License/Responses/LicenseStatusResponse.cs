using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Contracts.License.Responses;

/// <summary>
/// Mutable class, not a record; an unset LicenseType reads as the enum default.
/// </summary>
public class LicenseStatusResponse
{
    /// <summary>
    /// Gets or sets a value indicating whether the license is about to expire.
    /// </summary>
    public bool IsExpiring { get; set; }

    /// <summary>
    /// Gets or sets a type of the license.
    /// </summary>
    public LicenseType LicenseType { get; set; }
}
