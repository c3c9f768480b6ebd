namespace TelleRen.DeviceCommunication.Webcam.Setup;

/// <summary>
/// Installs and removes a driver package by its INF file; both return false when Windows refuses.
/// </summary>
public interface IDriverSetupControl
{
    bool InstallDriver(string infPath, EDiInstallDriverFlag flags);

    bool UninstallDriver(string infPath, EDiUninstallDriverFlag flags);
}
