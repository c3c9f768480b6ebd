/*
 * The bool marshals as a 4-byte Win32 BOOL, so SleepInterval sits at offset 8, for 16 bytes.
 */
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [StructLayout(LayoutKind.Sequential,
        Pack = 8)]
    public struct ValvotorSettings
    {
        public bool DefaultControlResult;
        public long SleepInterval;
    }
}
