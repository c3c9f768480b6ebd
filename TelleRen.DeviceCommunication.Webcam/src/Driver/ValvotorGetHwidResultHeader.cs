/*
 * Holds a single 4-byte length field, so the struct occupies 4 bytes.
 */
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ValvotorGetHwidResultHeader
    {
        public uint ResultLength;
    }
}
