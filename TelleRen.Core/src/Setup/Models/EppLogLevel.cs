namespace TelleRen.Core.Setup.Models;

/// <summary>
/// Log level for IConfiguration.LogLevel
/// </summary>
public enum EppLogLevel
{
    /// <summary>
    /// Values run from 0 to 3 in rising severity, so a numeric comparison keeps every level at or
    /// above a threshold.
    /// </summary>
    Debug = 0,
	Information = 1,
	Warning = 2,
	Error = 3,
}
