/*
 * Native form of ApplicationInfo, passed in arrays to the enable call; both strings marshal as
 * pointers to null-terminated UTF-16 text.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct NativeApplicationInfo
{
    [MarshalAs(UnmanagedType.LPWStr)] public string Path;

    [MarshalAs(UnmanagedType.LPWStr)] public string Arguments;

    public NativeApplicationInfo(string path, string arguments)
    {
        Path = path;
        Arguments = arguments;
    }
}
