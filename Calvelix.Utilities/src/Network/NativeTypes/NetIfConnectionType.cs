namespace Calvelix.Utilities.Network.NativeTypes;

/// <remarks>
/// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/ipifcons/ne-ipifcons-_net_if_connection_type
/// </remarks>
internal enum NetIfConnectionType : uint
{
    /// <summary>
    /// A dedicated connection.
    /// </summary>
    Dedicated = 1,

    /// <summary>
    /// A passive connection.
    /// </summary>
    Passive = 2,

    /// <summary>
    /// A dial-up connection.
    /// </summary>
    Demand = 3,

    /// <summary>
    /// Specifies the maximum value in the NET_IF_CONNECTION_TYPE enumeration.
    /// </summary>
    Maximum = 4
}
