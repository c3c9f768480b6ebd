namespace TelleRen.DeviceCommunication.Webcam.Management;

/// <summary>
/// CONFIGRET codes of the Configuration Manager functions (cfgmgr32.h); only Success means the
/// call did its work.
/// </summary>
public enum EConfigRet : uint
{
    Success = 0x00,
    InvalidFlag = 0x04,
    InvalidDevNode = 0x05,
    NoSuchDevNode = 0x0D,
    Failure = 0x13,
    RemoveVetoed = 0x17,
    BufferSmall = 0x1A,
    NotDisableable = 0x28,
    AccessDenied = 0x33,
}
