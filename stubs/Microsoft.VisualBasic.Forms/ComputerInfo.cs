// Stands in for Microsoft.VisualBasic.Devices.ComputerInfo (Windows desktop framework,
// Microsoft.VisualBasic.Forms), which a net10.0 library cannot reference. Only the members that
// the code calls: the physical memory figures, read from Windows' GlobalMemoryStatusEx as the
// real class does; off Windows the call throws, like every other Windows-only call here.
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Microsoft.VisualBasic.Devices
{
    public class ComputerInfo
    {
        public ulong AvailablePhysicalMemory => GetMemoryStatus().ullAvailPhys;

        public ulong TotalPhysicalMemory => GetMemoryStatus().ullTotalPhys;

        private static MemoryStatusEx GetMemoryStatus()
        {
            var status = new MemoryStatusEx { dwLength = (uint)Marshal.SizeOf<MemoryStatusEx>() };
            if (!GlobalMemoryStatusEx(ref status))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return status;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);

        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatusEx
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }
    }
}
