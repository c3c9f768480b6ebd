/*
 * Manages web-content-blocker settings through an injected HttpClient: web categories, per-device
 * configs, device state, and the current user device and its name. Each public method catches any
 * exception and returns a failed FluentResults Result with the exception's message, so callers
 * check the Result rather than handling exceptions. Device configs are created by a POST to the
 * device-configs path and changed by a PATCH to that path plus the config id. The three
 * config-update methods all share PatchDeviceConfig and differ only in their body type.
 */
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Models.WebContentBlocker;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Calvelix.API
{
    public class WebContentBlockerApiClient : IWebContentBlockerApiClient
    {
        /// <summary>
        /// The query string is part of the constant, so only the default category type is ever
        /// requested.
        /// </summary>
        const string WebCategoriesEndpoint = "/v1/settings/web-blocker/categories?type=default";
        const string DeviceConfigEndpointGet = "/v1/settings/web-blocker/devices";
        const string DeviceConfigEndpointPostOrPatch = "/v1/settings/web-blocker/device-configs";
        const string DeviceStateEndpointPatch = "/v1/settings/web-blocker/device-state";
        /// <summary>
        /// Unlike the settings paths above, the user-device paths start with /latest/token rather
        /// than a versioned segment.
        /// </summary>
        const string UserDeviceInfoEndpoint = "/latest/token/user-device/current";
        const string UserDeviceInfoEndpointPatch = "/latest/token/user-device";

        readonly HttpClient _httpClient;

        public WebContentBlockerApiClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<Result<DeviceConfigResponseDto>> CreateDeviceConfig(CreateDeviceConfigRequestDto dto)
        {
            try
            {
                using var response = await _httpClient.PostFromJsonEncodedContentAsync(DeviceConfigEndpointPostOrPatch, dto);

                return await response.ToResult<DeviceConfigResponseDto>();
            }
            catch (Exception e)
            {
                return Result.Fail(new Error(e.Message));
            }
        }

        public async Task<Result<List<WebCategoryResponseDto>>> GetWebCategories()
        {
            try
            {
                using var response = await _httpClient.GetAsync(WebCategoriesEndpoint);

                return await response.ToResult<List<WebCategoryResponseDto>>();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result<DeviceConfigResponseDto>> GetDeviceConfig(string deviceId)
        {
            try
            {
                // Only this method escapes its id, because the id is a free-form string. For
                // example "a/b" becomes "a%2Fb" and so stays one path segment. The Guid ids used
                // elsewhere contain only hex digits and dashes.
                var encoded = WebUtility.UrlEncode(deviceId);
                var url = $"{DeviceConfigEndpointGet}/{encoded}/config";

                using var response = await _httpClient.GetAsync(url);
                return await response.ToResult<DeviceConfigResponseDto>();
            }
            catch (Exception e)
            {
                return Result.Fail(e.Message);
            }
        }

        public async Task<Result<DeviceConfigResponseDto>> UpdateDeviceConfig(UpdateDeviceConfigRequestDto dto, Guid deviceConfigId)
        {
            return await PatchDeviceConfig(dto, deviceConfigId);
        }

        public async Task<Result<UserDeviceInfoResponseDto>> GetUserDeviceInfo()
        {
            try
            {
                using var response = await _httpClient.GetAsync(UserDeviceInfoEndpoint);

                // A 204 is handled before ToResult so that an empty body never reaches
                // deserialization. The caller gets a failure with a fixed message instead.
                if (response.StatusCode == HttpStatusCode.NoContent)
                {
                    return Result.Fail("User device info not available.");
                }

                return await response.ToResult<UserDeviceInfoResponseDto>();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> UpdateUserDeviceName(UpdateUserDeviceNameRequestDto dto, Guid userDeviceId)
        {
            string endpoint = $"{UserDeviceInfoEndpointPatch}/{userDeviceId}";

            try
            {
                using var response = await _httpClient.PatchFromJsonEncodedContentAsync(endpoint, dto);
                return response.ToResult();
            }
            catch (Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        /// <summary>
        /// Accepts any body type and sends it through the same PATCH used for the other config
        /// updates, returning the resulting device config.
        /// </summary>
        public async Task<Result<DeviceConfigResponseDto>> TriggerTwoFactorAuthentication<TRequest>(TRequest dto, Guid deviceConfigId)
        {
            return await PatchDeviceConfig(dto, deviceConfigId);
        }

        public async Task<Result<DeviceConfigResponseDto>> UpdateTwoFactorAuthentication(UpdateTwoFactorAuthenticationDto dto, Guid deviceConfigId)
        {
            return await PatchDeviceConfig(dto, deviceConfigId);
        }

        public async Task<Result> UpdateDeviceState(UpdateDeviceStateDto dto, Guid userDeviceId)
        {
            // Device state is addressed by user device id, not by device config id as in the
            // config PATCH calls.
            string endpoint = $"{DeviceStateEndpointPatch}/{userDeviceId}";

            try
            {
                using var response = await _httpClient.PatchFromJsonEncodedContentAsync(endpoint, dto);
                return response.ToResult();
            }
            catch (Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }

        /// <summary>
        /// Sends the body to /v1/settings/web-blocker/device-configs/{deviceConfigId} and expects a
        /// device config back. Any exception becomes a failed Result carrying its message.
        /// </summary>
        private async Task<Result<DeviceConfigResponseDto>> PatchDeviceConfig<TRequest>(TRequest dto, Guid deviceConfigId)
        {
            string endpoint = $"{DeviceConfigEndpointPostOrPatch}/{deviceConfigId}";

            try
            {
                using var response = await _httpClient.PatchFromJsonEncodedContentAsync(endpoint, dto);
                return await response.ToResult<DeviceConfigResponseDto>();
            }
            catch (Exception ex)
            {
                return Result.Fail(new Error(ex.Message));
            }
        }
    }
}
