/*
 * Win32 I/O control buffer method; only METHOD_NEITHER (3) is defined.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [Flags]
    public enum EMethod : uint
    {
        Neither = 0x00000003,

    }
}
