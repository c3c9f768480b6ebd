namespace Calvelix.AntivirusService.Contracts.Setup.Events;

/// <summary>
/// Members have public setters and none are required, so an instance may start with defaults and
/// change later; changing one alters its equality and hash code.
/// </summary>
public record SetupFinished
{
    /// <summary>
    ///     Gets a flag that indicates whether setup process went successfully or not.
    /// </summary>
    public bool WasSuccess { get; set; }

    /// <summary>
    ///     Gets a flag that indicates whether reboot is required.
    /// </summary>
    public bool IsRebootNeeded { get; set; }

    /// <summary>
    ///     Gets a result of setup process.
    /// </summary>
    public EngineInstallationResult Result { get; set; }

    /// <summary>
    ///     Gets a result of previous setup process.
    /// </summary>
    public EngineInstallationResult PreviousInstallationResult { get; set; }

    /// <summary>
    ///     Gets a date when previous setup process have happened.
    /// </summary>
    public DateTime PreviousInstallationFinishedAt { get; set; }
}
