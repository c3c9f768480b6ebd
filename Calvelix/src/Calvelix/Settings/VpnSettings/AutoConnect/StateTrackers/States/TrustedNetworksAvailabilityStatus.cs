namespace Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers.States;

/// <summary>
/// Whether trusted networks can be read for Auto Connect, or why not.
/// </summary>
public enum TrustedNetworksAvailabilityStatus
{
    /// <summary>
    ///     Internet is available good to go!
    /// </summary>
    ReadyToUse,

    /// <summary>
    ///     Requires location services access otherwise we won't be able to see the networks.
    /// </summary>
    LocationServicesAccessNeeded,

    /// <summary>
    ///     When wifi is not on or network cable is not connected.
    /// </summary>
    NetworkUnavailable,

    /// <summary>
    ///     When Fails to read SSID due to missing Internet.
    /// </summary>
    InternetKilled
}
