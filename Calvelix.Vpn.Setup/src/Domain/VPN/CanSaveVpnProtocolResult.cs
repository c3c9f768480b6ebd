/*
 * Flags enum where zero means no action, so bits combine, for example 1 | 2 = 3.
 */
using System;

namespace Calvelix.Domain.VPN
{
    [Flags]
    public enum CanSaveVpnProtocolResult
    {
        CanSave = 0,
        NeedToReconnect = 1,
        NeedToDisableAppSplitTunneling = 2
    }
}
