namespace TelleRen.DeviceCommunication.Webcam.Management;

/// <summary>
/// CM_LOCATE_DEVNODE_* flags; Normal finds only devices that are present.
/// </summary>
public enum ECMLocateDevNodeFlags : uint
{
    Normal = 0x00000000,
    Phantom = 0x00000001,
}
