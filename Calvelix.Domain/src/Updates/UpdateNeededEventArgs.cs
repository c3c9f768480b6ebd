using System;

namespace Calvelix.Domain.Updates;

/// <summary>
///   Represents the event arguments for events related to update availability.
/// </summary>
public sealed class UpdateNeededEventArgs(UpdateInfo updateInfo) : EventArgs
{
    /// <summary>
    ///   Gets update information.
    /// </summary>
    public UpdateInfo UpdateInfo { get; } = updateInfo;
}
