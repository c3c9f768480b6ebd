using System;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.Security.WinTrust.Dto;

// https://learn.microsoft.com/en-us/windows/win32/api/wintrust/ns-wintrust-wintrust_data
[StructLayout(LayoutKind.Sequential)]
internal class WinTrustData : IDisposable
{
    public WinTrustData(WinTrustFileInfo fileInfo)
    {
        // The file info is handed to WinTrust as a pointer to unmanaged memory, freed in Dispose.
        FileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
        Marshal.StructureToPtr(fileInfo, FileInfoPtr, false);
    }

    /// <summary>
    /// Must stay the first field and equal the marshalled size, because native code reads it as
    /// cbStruct.
    /// </summary>
    public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));

    public IntPtr PolicyCallbackData = IntPtr.Zero;

    public IntPtr SIPClientData = IntPtr.Zero;

    internal WinTrustDataUIChoice UIChoice = WinTrustDataUIChoice.None;

    internal WinTrustDataRevocationChecks RevocationChecks = WinTrustDataRevocationChecks.None;

    internal WinTrustDataChoice UnionChoice = WinTrustDataChoice.File;

    public IntPtr FileInfoPtr;

    internal WinTrustDataStateAction StateAction = WinTrustDataStateAction.Verify;

    public IntPtr StateData = IntPtr.Zero;

    [MarshalAs(UnmanagedType.LPWStr)]
    public string URLReference;

    internal WinTrustDataProvFlags ProvFlags = WinTrustDataProvFlags.RevocationCheckChainExcludeRoot;

    internal WinTrustDataUIContext UIContext = WinTrustDataUIContext.Execute;

    public IntPtr pSignatureSettings = IntPtr.Zero;

    /// <summary>
    /// Frees the file info memory when Dispose was never called.
    /// </summary>
    ~WinTrustData()
    {
        Dispose();
    }

    public void Dispose()
    {
        // The pointer is zeroed after freeing, so a second Dispose, or the finaliser, never frees
        // it twice.
        if (FileInfoPtr != IntPtr.Zero)
        {
            Marshal.FreeCoTaskMem(FileInfoPtr);
            FileInfoPtr = IntPtr.Zero;
        }

        // After an explicit Dispose the finaliser has nothing left to do.
        GC.SuppressFinalize(this);
    }
}
