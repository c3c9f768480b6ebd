using System;
using System.Runtime.InteropServices;
using Calvelix.Utilities.Security.WinTrust.Dto;

namespace Calvelix.Utilities.Security.WinTrust;

/// <summary>
/// Calls into wintrust.dll (Windows only).
/// </summary>
internal static class WinTrustInterop
{
    /// <summary>
    /// The outcome comes back as the return value. SetLastError is off, so the last Win32 error is
    /// not captured.
    /// </summary>
    [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
    private static extern WinVerifyTrustResult WinVerifyTrust(
        [In] IntPtr hwnd,
        [In] [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
        [In] WinTrustData pWVTData);

    [DllImport("wintrust.dll", EntryPoint = "WTHelperProvDataFromStateData")]
    public static extern IntPtr GetProvDataFromStateData(IntPtr hStateData);

    /// <summary>
    /// Returns a pointer into the provider data, so it is only usable while that data is still
    /// alive.
    /// </summary>
    [DllImport("wintrust.dll", EntryPoint = "WTHelperGetProvSignerFromChain")]
    public static extern IntPtr GetProvSignerFromChain(IntPtr pProvData, int signerIndex, bool fCounterSigner, int idxSigner);

    [DllImport("wintrust.dll", EntryPoint = "WTHelperGetProvCertFromChain")]
    public static extern IntPtr GetProvCertFromChain(IntPtr pSgnr, int idxSigCert);

    public static WinVerifyTrustResult VerifyTrust(IntPtr hwnd, Guid actionId, WinTrustData winTrustData)
    {
        return WinVerifyTrust(hwnd, actionId, winTrustData);
    }
}
