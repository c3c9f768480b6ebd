namespace TelleRen.DeviceCommunication.Webcam.Setup;

/// <summary>
/// DiUninstallDriverW flags; NoRemoveInf keeps the INF in the driver store.
/// </summary>
public enum EDiUninstallDriverFlag : uint
{
    None = 0x00000000,
    NoRemoveInf = 0x00000001,
}
