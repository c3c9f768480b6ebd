/*
 * Pack 8 puts DeviceId at offset 8 after four padding bytes and AccessInfoCount at 16, and pads
 * the struct to 24 bytes.
 */
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ValvotorDeviceAccessInfoListHeader
    {
        public EValvotorControlListType Type;
        public ulong DeviceId; // uses to differentiate different devices
        public uint AccessInfoCount;
    }
}
