/*
 * Flags result of checking whether a VPN protocol can be saved.
 */
namespace Calvelix.Domain.VPN;

[Flags]
public enum CanSaveVpnProtocolResult
{
    /// <summary>
    /// CanSave is zero, which makes it the empty flag set: HasFlag(CanSave) is always true, so test
    /// NeedToReconnect instead.
    /// </summary>
    CanSave = 0,
    NeedToReconnect = 1 << 0
}
