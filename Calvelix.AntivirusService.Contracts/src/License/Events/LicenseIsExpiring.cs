using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.AntivirusService.Contracts.License.Events;

/// <summary>
/// LicenseType is not required, so an unset value becomes the enum default.
/// </summary>
public class LicenseIsExpiring
{
    /// <summary>
    /// Gets or sets a type of the license.
    /// </summary>
    public LicenseType LicenseType { get; set; }
}
