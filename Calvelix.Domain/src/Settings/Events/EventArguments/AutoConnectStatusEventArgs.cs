using System;

namespace Calvelix.Domain.Settings.Events.EventArguments;

/// <summary>
/// Arguments for events that are triggered when the auto-connect status changes.
/// </summary>
public sealed class AutoConnectStatusEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AutoConnectStatusEventArgs"/> class.
    /// </summary>
    /// <param name="isOn">A flag indicating whether the auto-connect status is on.</param>
    /// <param name="shouldConnectImmediately">A flag indicating whether the system should connect immediately. Defaults to <c>true</c>.</param>
    public AutoConnectStatusEventArgs(bool isOn, bool shouldConnectImmediately = true)
    {
        // Passing isOn alone leaves ShouldConnectImmediately true, so a caller that only turns
        // auto-connect on also asks for an immediate connection unless it passes false.
        IsOn = isOn;
        // This flag is independent of IsOn; nothing here stops it being true while IsOn is false,
        // so handlers should check both.
        ShouldConnectImmediately = shouldConnectImmediately;
    }
    
    /// <summary>
    /// Gets a value indicating whether the auto-connect status is on.
    /// </summary>
    public bool IsOn { get; }
    
    /// <summary>
    /// Gets a value indicating whether the system should connect immediately.
    /// </summary>
    public bool ShouldConnectImmediately { get; }
}
