using System;

namespace Calvelix.Domain.Settings.Events.EventArguments;

/// <summary>
/// Provides data for the event that is raised when the auto-start status changes.
/// </summary>
public class AutoStartStatusEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AutoStartStatusEventArgs"/> class.
    /// </summary>
    /// <param name="isAutoStartOn">
    /// A value indicating whether the auto-start functionality is enabled.
    /// </param>
    /// <param name="isStartMinimized">
    /// A value indicating whether the application should start minimized.
    /// </param>
    public AutoStartStatusEventArgs(bool isAutoStartOn, bool isStartMinimized)
    {
        // Neither parameter has a default, so every caller must state both the auto-start and the
        // start-minimized choice.
        IsAutoStartOn = isAutoStartOn;
        // The minimized flag is carried even when auto-start is off; nothing here ties the two
        // together.
        IsStartMinimized = isStartMinimized;
    }
    
    /// <summary>
    /// Gets a value indicating whether the auto-start functionality is enabled.
    /// </summary>
    public bool IsAutoStartOn { get; }
    
    /// <summary>
    /// Gets a value indicating whether the application should start minimized.
    /// </summary>
    public bool IsStartMinimized { get; }
}
