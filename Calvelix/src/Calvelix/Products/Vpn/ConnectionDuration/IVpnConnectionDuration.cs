namespace Calvelix.Products.Vpn.ConnectionDuration;

/// <summary>
///     Gets connection duration information.
/// </summary>
public interface IVpnConnectionDuration
{
    /// <summary>
    ///     Gets how long the current VPN connection took.
    /// </summary>
    Task<TimeSpan> GetCurrentConnectionDuration();

    /// <summary>
    ///     Gets how long the last connected took.
    /// </summary>
    Task<TimeSpan> GetLastConnectionDuration();
}
