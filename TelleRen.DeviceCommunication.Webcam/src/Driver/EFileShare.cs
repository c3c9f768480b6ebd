/*
 * Win32 share-mode flags, which combine as Read | Write to give the value 3.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [Flags]
    public enum EFileShare : uint
    {
        Read = 0x00000001,
        Write = 0x00000002,
    }
}
