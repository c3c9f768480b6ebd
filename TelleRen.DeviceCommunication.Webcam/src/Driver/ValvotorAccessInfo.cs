/*
 * Under Sequential with Pack 8, Type sits at offset 0, then four padding bytes, AccessId at 8,
 * ProcessId at 16 and Status at 20, for 24 bytes.
 */
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 8)]
    public struct ValvotorAccessInfo
    {
        public EValvotorControlListType Type;
        public ulong AccessId;
        public uint ProcessId;
        public EValvotorAccessStatus Status;
    }
}
