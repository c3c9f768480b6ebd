using System;

namespace Calvelix.Utilities.Security.WinTrust;

/// <summary>
/// Bit flags: WssVerifySpecific is 1 and WssGetSecondarySigCount is 2, so both can be set at once.
/// </summary>
[Flags]
// https://docs.microsoft.com/en-gb/windows/desktop/api/mscat/ns-mscat-_win_trust_signature_settings
enum WinTrustSignatureSettingsFlag
{
    // Verify a specific signature
    WssVerifySpecific = 1 << 0,

    // Request the number of nested signatures for a specific signature type
    WssGetSecondarySigCount = 1 << 1
}
