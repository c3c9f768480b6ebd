/*
 * Control codes sent to the driver; each value must exactly match the driver's own definitions.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Driver
    {
    [Flags]
    public enum EIOControlCode : uint
    {
        IoctlValvotorGetSignal = 0x00220007,
        IoctlValvotorGetList = 0x0022000B,
        IoctlValvotorPostList = 0x0022000F,
        IoctlValvotorGetHwid = 0x00220013,
    }
}
