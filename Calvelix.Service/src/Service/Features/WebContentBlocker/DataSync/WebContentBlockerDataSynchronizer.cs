/*
 * Synchronizes web content blocker data between the remote API client and the local repository, in
 * both directions. Each method takes the device id from the device data provider or reads stored
 * config data from the repository, calls the API and chains the FluentResults outcome. Data is
 * stored locally only after a successful call. On failure the errors are logged through NLog and
 * the failed result is returned. The update methods read the stored config for its DeviceConfigId
 * and UserDeviceId, and fail without calling the API when no config is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.API.Clients;
using Calvelix.API.Models.WebContentBlocker;
using Calvelix.API.Providers;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using DeviceConfigResponseDto = Calvelix.API.Models.WebContentBlocker.DeviceConfigResponseDto;
using UpdateUserDeviceNameRequestDto = Calvelix.API.Models.WebContentBlocker.UpdateUserDeviceNameRequestDto;
using UserDeviceInfoResponseDto = Calvelix.API.Models.WebContentBlocker.UserDeviceInfoResponseDto;
using WebContentBlockerDeviceState = Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerDeviceState;
using WebContentBlockerConfigData = Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.WebContentBlockerConfigData;

namespace Calvelix.Service.Features.WebContentBlocker.DataSync;

public class WebContentBlockerDataSynchronizer(
    IWebContentBlockerApiClient webContentBlockerApiClient,
    IWebContentBlockerRepository webContentBlockerRepository,
    IDeviceDataProvider deviceDataProvider) : IWebContentBlockerDataSynchronizer
{
    private readonly IWebContentBlockerApiClient _webContentBlockerApiClient = webContentBlockerApiClient;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository = webContentBlockerRepository;
    private readonly IDeviceDataProvider _deviceDataProvider = deviceDataProvider;

    /// <summary>
    /// Both API calls run even when the first one fails, and Result.Merge collects the errors of
    /// both. The Bind lambda runs only when both succeeded, so reading each .Value is safe there.
    /// The mapped data is saved only on success.
    /// </summary>
    public async Task<Result> InitializeDeviceConfigSync()
    {
        var deviceId = await _deviceDataProvider.GetDeviceId();
        var deviceConfigDto = CreateInitialConfigDto(deviceId);

        var deviceConfigResult = await _webContentBlockerApiClient.CreateDeviceConfig(deviceConfigDto);
        var userDeviceInfoResult = await _webContentBlockerApiClient.GetUserDeviceInfo();

        return await Result.Merge(deviceConfigResult, userDeviceInfoResult)
            .Bind(() =>
            {
                DeviceConfigResponseDto deviceConfig = deviceConfigResult.Value;
                UserDeviceInfoResponseDto userDeviceInfo = userDeviceInfoResult.Value;
                WebContentBlockerConfigData data = WebContentBlockerSettingsMapper.MapToData(deviceConfig, userDeviceInfo);
                return Result.Ok(data);
            })
            .OnSuccessAsync(async data =>
            {
                await _webContentBlockerRepository.SaveWebContentBlockerData(data);
            })
            .OnFailureAsync(async errors => await LogError(errors, "Error on initializing device config"))
            .AsResultAsync();
    }

    /// <summary>
    /// Fetches all web categories, maps them and saves them through the repository. A failed fetch
    /// leaves the stored categories untouched and logs the error.
    /// </summary>
    public async Task<Result> SyncWebBlockerCategories()
    {
        return await _webContentBlockerApiClient.GetWebCategories()
            .OnSuccessAsync(async categories => await _webContentBlockerRepository
                .SaveWebContentBlockerCategories(WebContentBlockerCategoryMapper.MapToData(categories)))
            .OnFailureAsync(async errors => await LogError(errors, "Error on getting web content blocker categories"))
            .AsResultAsync();
    }

    public async Task<Result> SyncUserDeviceName()
    {
        // The stored config is only checked here to confirm that setup has run. It acts as a
        // precondition, not as input to the call.
        WebContentBlockerConfigData? configData = await _webContentBlockerRepository.GetWebContentBlockerConfigData();

        if (configData == null)
        {
            return Result.Fail("Can't sync user device info without config data");
        }

        return await _webContentBlockerApiClient.GetUserDeviceInfo()
            .OnSuccessAsync(async deviceInfo => await _webContentBlockerRepository.SaveWebContentBlockerDeviceName(deviceInfo.Name))
            .OnFailureAsync(async errors => await LogError(errors, "Error on getting user device info"))
            .AsResultAsync();
    }

    /// <summary>
    /// Reads the remote device config and stores only its IsProtected flag. The rest of the
    /// response is ignored.
    /// </summary>
    public async Task<Result> SyncDeviceProtectionSetting()
    {
        var deviceId = await _deviceDataProvider.GetDeviceId();
        var deviceConfigResult = await _webContentBlockerApiClient.GetDeviceConfig(deviceId);

        return await deviceConfigResult
            .OnSuccessAsync(async config =>
                await _webContentBlockerRepository.SaveWebContentBlockerDeviceProtectionSetting(config.IsProtected))
            .OnFailureAsync(async errors => await LogError(errors, "Error on getting device config"))
            .AsResultAsync();
    }

    /// <summary>
    /// Builds the same mapped data as InitializeDeviceConfigSync, but from the existing remote
    /// config and without saving it. The data is returned to the caller, and on failure the merged
    /// errors are logged.
    /// </summary>
    public async Task<Result<WebContentBlockerConfigData>> FetchDeviceConfig()
    {
        var deviceId = await _deviceDataProvider.GetDeviceId();
        var deviceConfigResult = await _webContentBlockerApiClient.GetDeviceConfig(deviceId);
        var userDeviceInfoResult = await _webContentBlockerApiClient.GetUserDeviceInfo();
        return await Result.Merge(deviceConfigResult, userDeviceInfoResult)
            .Bind(() =>
            {
                DeviceConfigResponseDto deviceConfig = deviceConfigResult.Value;
                UserDeviceInfoResponseDto userDeviceInfo = userDeviceInfoResult.Value;
                WebContentBlockerConfigData data = WebContentBlockerSettingsMapper.MapToData(deviceConfig, userDeviceInfo);
                return Result.Ok(data);
            })
            .OnFailureAsync(async errors => await LogError(errors, "Error on initializing device config"));
    }

    /// <summary>
    /// Pushes locally edited settings to the API in two calls: one for the device name and one for
    /// the config, which receives the code through the mapper. A failed name update does not stop
    /// the config update. Nothing is written to the repository here.
    /// </summary>
    public async Task<Result> SendUpdatedDeviceData(WebContentBlockerSettings settings, string? code)
    {
        var configData = await _webContentBlockerRepository.GetWebContentBlockerConfigData();

        if (configData == null)
        {
            return Result.Fail("Can't get device config data for updating device config");
        }

        var updatedNameDto = new UpdateUserDeviceNameRequestDto
        {
            Name = settings.DeviceName
        };

        var updateNameResult = await _webContentBlockerApiClient.UpdateUserDeviceName(updatedNameDto,
            configData.UserDeviceId);

        var dto = WebContentBlockerSettingsMapper.MapToDto(settings, code);

        var updateDeviceConfigResult = await _webContentBlockerApiClient
            .UpdateDeviceConfig(dto, configData.DeviceConfigId).AsResultAsync();

        // Bind(Result.Ok) turns the successful merge into a plain Result. When either call fails,
        // the errors of both are logged together.
        return await Result.Merge(updateNameResult, updateDeviceConfigResult)
            .Bind(Result.Ok)
            .OnFailureAsync(async errors => await LogError(errors, "Error on update device config"));
    }

    /// <summary>
    /// Sends a new device state only when it differs from the stored one. The state is mapped to
    /// its persistence form, and matching stored state returns Ok without a network call. Otherwise
    /// the DTO form is sent, and the repository is updated only after the API accepts it.
    /// </summary>
    public async Task<Result> SyncDeviceState(WebContentBlockerDeviceState newState)
    {
        var configData = await _webContentBlockerRepository.GetWebContentBlockerConfigData();

        if (configData == null)
        {
            return Result.Fail("Can't get device config data for updating device state");
        }

        var state = WebContentBlockerDeviceStateMapper.ToPersistence(newState);
        // For example, if the stored state already equals the mapped newState, the method returns
        // success immediately and no network call is made.
        if (configData.State == state) return Result.Ok();
        
        var dto = new UpdateDeviceStateDto
        {
            State = WebContentBlockerDeviceStateMapper.ToDto(newState)
        };

        return await _webContentBlockerApiClient
            .UpdateDeviceState(dto, configData.DeviceConfigId)
            .OnSuccessAsync(async () => await _webContentBlockerRepository.SaveWebContentBlockerState(state))
            .OnFailureAsync(async errors => await LogError(errors, "Error updating web content blocker device state"));
    }

    /// <summary>
    /// Updates the name remotely first and then mirrors the same value locally on success. A null
    /// deviceName is passed to both unchanged.
    /// </summary>
    public async Task<Result> UpdateUserDeviceName(string? deviceName)
    {
        var configData = await _webContentBlockerRepository.GetWebContentBlockerConfigData();

        if (configData == null)
        {
            return Result.Fail("Can't update user device name without config data");
        }

        var dto = new UpdateUserDeviceNameRequestDto
        {
            Name = deviceName
        };

        return await _webContentBlockerApiClient.UpdateUserDeviceName(dto, configData.UserDeviceId)
            .OnSuccessAsync(async () => await _webContentBlockerRepository.SaveWebContentBlockerDeviceName(deviceName))
            .OnFailureAsync(async errors => await LogError(errors, "Error updating user device name"));
    }
    
    /// <summary>
    /// Initial remote config for a new device: disabled, not protected, no categories, no state and
    /// no authentication code.
    /// </summary>
    private static CreateDeviceConfigRequestDto CreateInitialConfigDto(string deviceId) =>
        new()
        {
            DeviceId = deviceId,
            IsEnabled = false,
            IsProtected = false,
            CategoryIds = [],
            State = null,
            TwoFactorAuthenticationCode = null
        };

    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    
    /// <summary>
    /// Flattens the error messages into a single log line. For example, message "X" with errors "A"
    /// and "B" logs "X .Errors: A, B". It returns a completed task so it fits the async failure
    /// callbacks.
    /// </summary>
    private static Task LogError(List<IError> errors, string message)
    {
        _logger.Error($"{message} .Errors: {string.Join(", ", errors.Select(p=>p.Message))}");
        return Task.CompletedTask;
    }
}
