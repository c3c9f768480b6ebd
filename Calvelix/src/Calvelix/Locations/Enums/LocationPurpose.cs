namespace Calvelix.Locations.Enums;

/// <summary>
///     Determines the reason behind the selection of a location in an application.
///     This enumeration helps to categorize different locations based on their intended use case such as connection,
///     quick access, or search results.
/// </summary>
public enum LocationPurpose
{
    /// <summary>
    ///     Indicates that the location is chosen for an active connection. This purpose is used when a user makes a primary
    ///     selection to establish a new connection.
    /// </summary>
    Connection,

    /// <summary>
    ///     Indicates that the location has been chosen for auto-connect selection.
    /// </summary>
    AutoConnectSelection,

    /// <summary>
    ///     Indicates that the location is chosen for quick access connection.
    /// </summary>
    QuickConnectSelection,

    /// <summary>
    ///     Indicates that the location has been chosen for quick access unavailable location selection.
    /// </summary>
    QuickConnectUnavailableLocationSelection,

    /// <summary>
    ///     Indicates that the location is chosen for multi-hop editing.
    /// </summary>
    MultiHopLocationEditor
}
