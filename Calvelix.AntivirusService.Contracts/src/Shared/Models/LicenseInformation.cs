namespace Calvelix.AntivirusService.Contracts.Shared.Models;

/// <summary>
/// Information needed to use antivirus engine
/// </summary>
public class LicenseInformation
{
    /// <summary>
    /// License ID
    /// </summary>
    public uint LicenseId { get; set; }
    
    /// <summary>
    /// Path to custom cfg file
    /// </summary>
    public string LicensePath { get; set; }
}
