/*
 * Sequential struct of two strings, each marshalled as a pointer to null-terminated UTF-16 text.
 * It is one element of the app arrays handed to the driver.
 */
using System.Runtime.InteropServices;

namespace Calvelix.SplitTunnel.Native.Structs;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct NDivert_PathArgs
{
	[MarshalAs(UnmanagedType.LPWStr)]
	public string path;

	[MarshalAs(UnmanagedType.LPWStr)]
	public string cmd;

	public NDivert_PathArgs(string path, string cmd)
	{
		this.path = path;
		this.cmd = cmd;
	}
}
