namespace TelleRen.Persistence.Contracts.ExternalDevices;

public class ExternalDeviceScanSettings
{
    public int Id { get; set; }

    /// <summary>
    /// Both flags are false until a value is saved.
    /// </summary>
    public bool ShouldIncludeExternalDevicesToScan { get; set; }

    public bool ShouldTurnOnExternalDeviceNotificationOnStartUp { get; set; }
}
