using System;

namespace TelleRen.DeviceCommunication.Webcam.Management;

/// <summary>
/// CM_GETIDLIST_FILTER_* flags; Class makes the filter a device setup class GUID and Present
/// keeps only devices that are attached.
/// </summary>
[Flags]
public enum ECMGetDeviceIDListFlags : uint
{
    None = 0x00000000,
    Present = 0x00000100,
    Class = 0x00000200,
}
