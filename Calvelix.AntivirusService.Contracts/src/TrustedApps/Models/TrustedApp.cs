namespace Calvelix.AntivirusService.Contracts.TrustedApps.Models;

/// <summary>
/// Data shape for trusted apps
/// </summary>
public class TrustedApp
{
    #nullable disable
    /// <summary>
    /// Trusted app database ID 
    /// </summary>
    public int Id { get; set; }
    
    /// <summary>
    /// Trusted app executable path 
    /// </summary>
    public string AppPath { get; set; }
    
    /// <summary>
    /// Trusted app icon path 
    /// </summary>
    public string IconPath { get; set; }
    
    /// <summary>
    /// Trusted app product title property
    /// </summary>
    public string Name { get; set; }
}
