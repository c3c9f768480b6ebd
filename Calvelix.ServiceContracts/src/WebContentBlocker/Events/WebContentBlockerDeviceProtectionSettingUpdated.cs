namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerDeviceProtectionSettingUpdated
{
    public required bool IsProtected { get; init; }
}
