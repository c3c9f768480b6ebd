/*
 * Wraps the dedicated-IP token endpoints as POST calls on an injected HttpClient, building each
 * request body from a token or from a public key. The info lookups (by signed-in user, by token,
 * or after an extension) pass their response to ToApiResponse. GetServiceCredentials and
 * SendPublicKey use the typed overload, which returns the response object directly.
 * ValidatePublicKey reduces the reply to its status code. No method catches exceptions, so
 * transport failures reach the caller.
 */
using System;
using System.Threading.Tasks;
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Models;
using Calvelix.API.Models.DedicatedIp;

namespace Calvelix.API
{
    [System.ComponentModel.Localizable(false)]
    public class DedicatedIpApiClient: IDedicatedIpApiClient
    {
        readonly System.Net.Http.HttpClient _httpClient;

        public DedicatedIpApiClient(System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<ApiResponse<DedicatedIpInfo>> GetInfo()
        {
            // No content is sent. Unlike GetInfoByToken, this request carries no token, so the
            // lookup depends only on what the HttpClient itself sends.
            using var response = await _httpClient.PostAsync("v1/server/dedicated-ip-token/by-user", null);

            return await response.ToApiResponse<DedicatedIpInfo>();
        }

        public async Task<ApiResponse<DedicatedIpInfo>> GetInfoByToken(string token)
        {
            var body = new DedicatedIpToken(token);
            using var response = await _httpClient.PostFromJsonEncodedContentAsync("v1/server/dedicated-ip-token/by-token", body);

            return await response.ToApiResponse<DedicatedIpInfo>();
        }

        public async Task<DedicatedIpServiceCredentials> GetServiceCredentials(string token)
        {
            var body = new DedicatedIpToken(token);
            return await _httpClient.PostFromJsonEncodedContentAsync<DedicatedIpToken, DedicatedIpServiceCredentials>("v1/account/dedicated-ip-token/get-service-credentials", body);
        }

        public async Task<DedicatedIpPublicKeyResponse> SendPublicKey(string publicKey, string token, DateTime expirationDate)
        {
            var body = new DedicatedIpPublicKey(publicKey, token, expirationDate);
            return await _httpClient.PostFromJsonEncodedContentAsync<DedicatedIpPublicKey, DedicatedIpPublicKeyResponse>("v1/account/dedicated-ip-token/public-key", body);
        }

        public async Task<bool> ValidatePublicKey(string publicKey, string token, DateTime expirationDate)
        {
            var body = new DedicatedIpPublicKey(publicKey, token, expirationDate);
            using var response = await _httpClient.PostFromJsonEncodedContentAsync("v1/account/dedicated-ip-token/public-key/validate", body);

            // Only the status code counts and the response body is never read. Any non-success
            // status yields false, not just a rejection of the key.
            return response.IsSuccessStatusCode;
        }

        public async Task<ApiResponse<DedicatedIpInfo>> ExtendToken(string token)
        {
            var body = new DedicatedIpToken(token);
            using var response = await _httpClient.PostFromJsonEncodedContentAsync("v1/server/dedicated-ip-token/extend", body);

            return await response.ToApiResponse<DedicatedIpInfo>();
        }
    }
}
