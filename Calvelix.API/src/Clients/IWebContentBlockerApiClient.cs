using FluentResults;
using Calvelix.API.Models.WebContentBlocker;

namespace Calvelix.API.Clients;

public interface IWebContentBlockerApiClient
{
    Task<Result<DeviceConfigResponseDto>> CreateDeviceConfig(CreateDeviceConfigRequestDto dto);

    Task<Result<List<WebCategoryResponseDto>>> GetWebCategories();

    /// <summary>
    /// Configurations are read by the device id string but updated by their Guid config id.
    /// </summary>
    Task<Result<DeviceConfigResponseDto>> GetDeviceConfig(string deviceId);

    Task<Result<DeviceConfigResponseDto>> UpdateDeviceConfig(UpdateDeviceConfigRequestDto dto, Guid deviceConfigId);

    Task<Result<UserDeviceInfoResponseDto>> GetUserDeviceInfo();

    Task<Result> UpdateUserDeviceName(UpdateUserDeviceNameRequestDto dto, Guid userDeviceId);

    /// <summary>
    /// Generic so that the caller picks the request body type. The answer is the device
    /// configuration.
    /// </summary>
    Task<Result<DeviceConfigResponseDto>> TriggerTwoFactorAuthentication<TRequest>(TRequest dto, Guid deviceConfigId);

    Task<Result<DeviceConfigResponseDto>> UpdateTwoFactorAuthentication(UpdateTwoFactorAuthenticationDto dto, Guid deviceConfigId);

    Task<Result> UpdateDeviceState(UpdateDeviceStateDto dto, Guid userDeviceId);
}
