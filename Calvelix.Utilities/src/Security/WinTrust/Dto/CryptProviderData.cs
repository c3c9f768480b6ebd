using System;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.Security.WinTrust.Dto;

// https://learn.microsoft.com/en-us/windows/win32/api/wintrust/ns-wintrust-crypt_provider_data
[StructLayout(LayoutKind.Sequential)]
internal struct CryptProviderData
{
    /// <summary>
    /// Field order and types mirror CRYPT_PROVIDER_DATA for sequential layout. Moving or resizing
    /// any field shifts every later offset.
    /// </summary>
    public uint cbStruct;
    public IntPtr pWintrustData;
    /// <summary>
    /// bool marshals as a 4-byte Win32 BOOL by default, which matches the native field.
    /// </summary>
    public bool fOpenedFile;
    public IntPtr hWndParent;
    public IntPtr pgActionID;
    public IntPtr hProv;
    public uint dwError;
    public uint dwRegSecuritySettings;
    public uint dwRegPolicySettings;
    public IntPtr psPfns;
    public uint cdwTrustStepErrors;
    public IntPtr padwTrustStepErrors;
    public uint chStores;
    public IntPtr pahStores;
    public uint dwEncoding;
    public IntPtr hMsg;
    public uint csSigners;
    public IntPtr pasSigners;
    public uint csProvPrivData;
    public IntPtr pasProvPrivData;
    public uint dwSubjectChoice;
    public IntPtr pPDSip;
    public IntPtr pszUsageOID;
    public bool fRecallWithState;
    /// <summary>
    /// FILETIME is two 32-bit halves, the same as the native member.
    /// </summary>
    public System.Runtime.InteropServices.ComTypes.FILETIME sftSystemTime;
    public IntPtr pszCTLSignerUsageOID;
    public uint dwProvFlags;
    public uint dwFinalError;
    public IntPtr pRequestUsage;
    public uint dwTrustPubSettings;
    public uint dwUIStateFlags;
    public IntPtr pSigState;
    public IntPtr pSigSettings;
}

// https://learn.microsoft.com/en-us/windows/win32/api/wintrust/ns-wintrust-crypt_provider_cert
[StructLayout(LayoutKind.Sequential)]
internal struct CryptProviderCert
{
    /// <summary>
    /// Field order and types must match CRYPT_PROVIDER_CERT exactly, for the same layout reason as
    /// above.
    /// </summary>
    public uint cbStruct;
    public IntPtr pCert;
    public bool fCommercial;
    public bool fTrustedRoot;
    public bool fSelfSigned;
    public bool fTestCert;
    public uint dwRevokedReason;
    public uint dwConfidence;
    public uint dwError;
    public IntPtr pTrustListContext;
    public bool fTrustListSignerCert;
    public IntPtr pCtlContext;
    public uint dwCtlError;
    public bool fIsCyclic;
    public IntPtr pChainElement;
}
