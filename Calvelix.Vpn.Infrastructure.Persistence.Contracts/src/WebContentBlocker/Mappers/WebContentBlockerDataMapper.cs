/*
 * Extension method that projects a full device configuration onto its smaller settings record.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.Mappers;

public static class WebContentBlockerDataMapper
{
    /// <summary>
    /// Drops DeviceId, DeviceConfigId, UserDeviceId and State. The list is assigned by reference,
    /// so both records share one BlockedWebCategoryIds instance.
    /// </summary>
    public static WebContentBlockerSettingsData Map(this WebContentBlockerConfigData configData)
    {
        return new WebContentBlockerSettingsData
        {
            DeviceName = configData.DeviceName,
            IsEnabled = configData.IsEnabled,
            IsProtected = configData.IsProtected,
            BlockedWebCategoryIds = configData.BlockedWebCategoryIds
        };
    }
}
