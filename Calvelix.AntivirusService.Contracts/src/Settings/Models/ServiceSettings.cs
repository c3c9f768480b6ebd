namespace Calvelix.AntivirusService.Contracts.Settings.Models;

/// <summary>
/// Stored settings row for the service, used to tell a fresh install from an update.
/// </summary>
public class ServiceSettings
{
    /// <summary>
    /// Unique primary key for ServiceSettings table
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Indication if user updates from some other application this variable will be false else it will be true
    /// </summary>
    public bool IsNewService { get; set; }

    /// <summary>
    /// If IsNewService field is false Version field contains previous application version else it will be null
    /// </summary>
    public string? InitialServiceVersion { get; set; }
}
