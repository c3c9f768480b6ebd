namespace Calvelix.Application.Constants;

/// <summary>
/// Where the app registers itself to start with Windows (read by WinAutoStartController).
/// </summary>
public static class Common
{
    /// <summary>
    /// The Run key under which the start entry is written.
    /// </summary>
    public const string AutoStartRunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

    /// <summary>
    /// The value name of the app's entry in that key.
    /// </summary>
    public const string AutoStartValueName = "Calvelix";
}
