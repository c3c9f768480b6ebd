namespace Calvelix.Utilities.Network.NativeTypes;

/// <remarks>
/// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/ipifcons/ne-ipifcons-_tunnel_type
/// </remarks>
internal enum TunnelType : uint
{
    /// <summary>
    /// Values match the native tunnel type codes, so the gaps at 3 to 10 and 12 must remain.
    /// </summary>
    None = 0,

    Other = 1,

    /// <summary>
    /// Tunnel interface.
    /// </summary>
    Direct = 2,

    SixT04 = 11,

    /// <summary>
    /// Tunnel interface.
    /// </summary>
    Isatap = 13,

    /// <summary>
    /// Tunnel interface.
    /// </summary>
    Teredo = 14,
    Iphttps = 15
}
