namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

/// <summary>
/// Contract to define the app's path that currently uses webcam
/// </summary>
public class ProcessWebcamUsage
{
    /// <summary>
    /// Identifier of the App process
    /// </summary>
    public int ProcessId { get; set; }
    
    /// <summary>
    /// Path to executable file of the App
    /// </summary>
    public string? AppPath { get; set; }
}
