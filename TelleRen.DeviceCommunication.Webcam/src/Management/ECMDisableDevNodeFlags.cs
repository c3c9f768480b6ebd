namespace TelleRen.DeviceCommunication.Webcam.Management;

/// <summary>
/// CM_DISABLE_* flags; UiNotOk disables without asking the user to confirm.
/// </summary>
public enum ECMDisableDevNodeFlags : uint
{
    Polite = 0x00000000,
    Absolute = 0x00000001,
    UiNotOk = 0x00000004,
}
