/*
 * Win32 device type; only FILE_DEVICE_UNKNOWN (0x22) is defined.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    [Flags]
    public enum EFileDevice : uint
    {
        Unknown = 0x00000022
    }
}
