/*
 * Converts web content blocker settings among four shapes: the persistence records, the service
 * model, the service-contract type returned to clients, and the API request and response objects.
 * The service model is the hub. Persisted data, apply commands and device config responses all
 * become the model, and the model is turned into persistence data, an update request or the
 * contract type. Category records are also converted between the persistence and contract forms.
 */
using Calvelix.API.Models.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using SdkWebContentBlockerSettings = Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerSettings;
using WebContentBlockerSettings = Calvelix.Service.Features.WebContentBlocker.Models.WebContentBlockerSettings;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class WebContentBlockerSettingsMapper
{
    public static WebContentBlockerSettings MapToModel(this WebContentBlockerSettingsData data)
    {
        return new WebContentBlockerSettings
        {
            DeviceName = data.DeviceName,
            IsEnabled = data.IsEnabled,
            IsProtected = data.IsProtected,
            BlockedWebCategoryIds = data.BlockedWebCategoryIds
        };
    }

    /// <summary>
    /// Reads only the four settings fields from the fuller config record. The identifiers and state
    /// that MapToData(configDto, deviceInfoDto) fills in are left behind.
    /// </summary>
    public static WebContentBlockerSettings MapToSettings(this WebContentBlockerConfigData data)
    {
        return new WebContentBlockerSettings
        {
            BlockedWebCategoryIds = data.BlockedWebCategoryIds,
            DeviceName = data.DeviceName,
            IsProtected = data.IsProtected,
            IsEnabled = data.IsEnabled
        };
    }

    public static WebContentBlockerSettingsData MapToData(this WebContentBlockerSettings model)
    {
        return new WebContentBlockerSettingsData()
        {
            DeviceName = model.DeviceName,
            IsEnabled = model.IsEnabled,
            IsProtected = model.IsProtected,
            BlockedWebCategoryIds = model.BlockedWebCategoryIds,
        };
    }

    /// <summary>
    /// Builds the update request sent to the API. The two-factor code comes from the caller, each
    /// blocked category id becomes its own request entry holding only that id, and DeviceName is
    /// not sent. For ids [a, b] the request lists two categories, a then b.
    /// </summary>
    public static UpdateDeviceConfigRequestDto MapToDto(this WebContentBlockerSettings model, string twoFactorAuthenticationCode)
    {
        return new UpdateDeviceConfigRequestDto()
        {
            TwoFactorAuthenticationCode = twoFactorAuthenticationCode,
            IsEnabled = model.IsEnabled,
            IsProtected = model.IsProtected,
            Categories = model.BlockedWebCategoryIds.Select(id => new UpdateCategoryRequestDto()
            {
                Id = id
            }).ToList()
        };
    }

    public static SdkWebContentBlockerSettings MapToServiceContract(this WebContentBlockerSettingsData model)
    {
        return new SdkWebContentBlockerSettings()
        {
            DeviceName = model.DeviceName,
            IsEnabled = model.IsEnabled,
            IsProtected = model.IsProtected,
            BlockedWebCategoryIds = model.BlockedWebCategoryIds,
        };
    }

    public static SdkWebContentBlockerSettings MapToServiceContract(this WebContentBlockerSettings model)
    {
        return new SdkWebContentBlockerSettings()
        {
            DeviceName = model.DeviceName,
            IsEnabled = model.IsEnabled,
            IsProtected = model.IsProtected,
            BlockedWebCategoryIds = model.BlockedWebCategoryIds,
        };
    }

    /// <summary>
    /// The persistence category has no applied flag, so the caller supplies IsApplied.
    /// </summary>
    public static global::Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory MapToModel(this WebContentBlockerCategory data, bool isApplied)
    {
        return new global::Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory()
        {
            Id = data.Id,
            BitwiseFlag = data.BitwiseFlag,
            Name = data.Name,
            IsApplied = isApplied,
            Slug = data.Slug
        };

    }

    /// <summary>
    /// Reverses the overload above. IsApplied is dropped because the persistence record has no
    /// place for it.
    /// </summary>
    public static Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.WebContentBlockerCategory MapToModel(this global::Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory data)
    {
        return new WebContentBlockerCategory()
        {
            Id = data.Id,
            BitwiseFlag = data.BitwiseFlag,
            Name = data.Name,
            Slug = data.Slug
        };
    }

    public static WebContentBlockerSettings MapToModel(this Calvelix.Service.Features.WebContentBlocker.Commands.ApplyWebContentBlockerSettingsCommand command)
    {
        return new WebContentBlockerSettings()
        {
            DeviceName = command.DeviceName,
            IsEnabled = command.IsEnabled,
            IsProtected = command.IsProtected,
            BlockedWebCategoryIds = command.BlockedWebCategoryIds,
        };
    }

    /// <summary>
    /// Merges two API responses into one persisted config. The device and config ids and the
    /// settings come from the config response, while the user device id and the name come from the
    /// device info response. The blocked list keeps only each category's id, in response order, and
    /// State is always set to Active.
    /// </summary>
    public static WebContentBlockerConfigData MapToData(this DeviceConfigResponseDto configDto, UserDeviceInfoResponseDto deviceInfoDto)
    {
        return new WebContentBlockerConfigData()
        {
            DeviceId = configDto.DeviceId,
            DeviceConfigId = configDto.Id,
            UserDeviceId = deviceInfoDto.Id,
            DeviceName = deviceInfoDto.Name,
            IsEnabled = configDto.IsEnabled,
            IsProtected = configDto.IsProtected,
            BlockedWebCategoryIds = configDto.Categories.Select(category => category.Id).ToList(),
            State = Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.WebContentBlockerDeviceState.Active,
        };
    }

    /// <summary>
    /// Produces the same settings as the merged config, but the device name is supplied by the
    /// caller instead of coming from a device info response.
    /// </summary>
    public static WebContentBlockerSettings MapToModel(this DeviceConfigResponseDto configDto, string deviceName)
    {
        return new WebContentBlockerSettings()
        {
            DeviceName = deviceName,
            IsEnabled = configDto.IsEnabled,
            IsProtected = configDto.IsProtected,
            BlockedWebCategoryIds = configDto.Categories.Select(category => category.Id).ToList(),
        };
    }
}
