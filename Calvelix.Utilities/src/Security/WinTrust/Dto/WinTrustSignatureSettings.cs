using System;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.Security.WinTrust.Dto;

// https://learn.microsoft.com/en-us/windows/win32/api/wintrust/ns-wintrust-wintrust_signature_settings
[StructLayout(LayoutKind.Sequential)]
internal struct WinTrustSignatureSettings
{
    /// <summary>
    /// Runs only with new(). default(WinTrustSignatureSettings) leaves cbStruct and dwFlags at
    /// zero.
    /// </summary>
    public WinTrustSignatureSettings()
    {
        cbStruct = Marshal.SizeOf<WinTrustSignatureSettings>();
        dwFlags = WinTrustSignatureSettingsFlag.WssGetSecondarySigCount | WinTrustSignatureSettingsFlag.WssVerifySpecific;
    }

    public int cbStruct;

    /// <summary>
    /// Selects which signature is verified when WssVerifySpecific is set.
    /// </summary>
    public int dwIndex;

    public WinTrustSignatureSettingsFlag dwFlags;

    public int cSecondarySigs;

    public int dwVerifiedSigIndex;

    public IntPtr pCryptoPolicy;

    public int StructSize => cbStruct;
}
