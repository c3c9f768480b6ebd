namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

/// <summary>
/// Contract to define currently installed antivirus product on the device
/// </summary>
public class AntivirusProduct
{
    /// <summary>
    /// Name describing antivirus product
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Path to executable file of the antivirus product
    /// </summary>
    public string PathToExe { get; set; }
}
