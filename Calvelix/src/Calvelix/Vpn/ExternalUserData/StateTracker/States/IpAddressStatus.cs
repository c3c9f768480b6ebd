namespace Calvelix.Vpn.ExternalUserData.StateTracker.States;

/// <summary>
///  The state of ip address that is obtained from external user data.
/// </summary>
public enum IpAddressStatus
{
    /// <summary>
    ///     Ip address is ready for later use.
    /// </summary>
    Ready,

    /// <summary>
    ///     New ip address is being fetched.
    /// </summary>
    Refreshing
}
