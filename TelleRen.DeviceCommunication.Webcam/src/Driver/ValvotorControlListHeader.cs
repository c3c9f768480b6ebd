/*
 * Three 4-byte fields at offsets 0, 4 and 8 give a 12-byte header with no padding.
 */
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ValvotorControlListHeader
    {
        public EValvotorControlListType Type;
        public uint DeviceCount;
        public int ListSizeBytes;
    }
}
