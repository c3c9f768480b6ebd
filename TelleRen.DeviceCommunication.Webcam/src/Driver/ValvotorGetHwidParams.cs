/*
 * DeviceId sits at offset 0 and BufferSize at 8, and Pack 8 pads the struct to 16 bytes.
 */
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ValvotorGetHwidParams 
    {
        public ulong DeviceId;
        public uint BufferSize;
    }
}
