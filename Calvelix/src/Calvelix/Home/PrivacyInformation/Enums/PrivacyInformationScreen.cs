namespace Calvelix.Home.PrivacyInformation.Enums;

/// <summary>
///     Privacy information screens.
/// </summary>
public enum PrivacyInformationScreen
{
    /// <summary>
    ///     Real location screen.
    /// </summary>
    RealLocation,

    /// <summary>
    ///     Online activity screen.
    /// </summary>
    OnlineActivity,

    /// <summary>
    ///     IP address screen.
    /// </summary>
    IpAddress,

    /// <summary>
    ///     Rotating IP screen.
    /// </summary>
    RotatingIp
}
