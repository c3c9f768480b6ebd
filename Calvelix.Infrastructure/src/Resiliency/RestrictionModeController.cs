/*
 * Tests whether a host can reach the API by sending the configured test request to that host's
 * resolved IP and checking the reply. IsRequestValid makes one probe. It resolves the host, sends
 * a GET to the test URL with its host swapped for that IP while the Host header keeps a name, and
 * then judges the body. IsDomainAvailable wraps that probe in retries, and ResolveHostIp resolves
 * the test URL's own host.
 */
using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Resiliency;
using Calvelix.Utilities;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Calvelix.API.Models;

namespace Calvelix.Infrastructure.Resiliency
{
    public class RestrictionModeController : IRestrictionModeController
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IHostnameResolver _hostnameResolver;
        private readonly HttpClient _httpClient;
        private readonly Uri _originalTestUrl;

        public RestrictionModeController(IHostnameResolver hostnameResolver, string originalTestUrl, HttpClient httpClient)
        {
            _hostnameResolver = hostnameResolver;
            _originalTestUrl = new Uri(originalTestUrl);
            _httpClient = httpClient;
        }

        public async Task<string> ResolveHostIp()
        {
            return await _hostnameResolver.ResolveHostname(_originalTestUrl.Host);
        }

        public async Task<bool> IsRequestValid(string hostAddress)
        {
            // Only the first two symbols of the host go into the log line.
            var logMessage = $"Special API call {HttpMethod.Get} {hostAddress.GetFirstTwoSymbols()}";

            try
            {
                var unrestrictedDns = await _hostnameResolver.ResolveHostname(hostAddress);
                var response = await GetHttpClientResponse(hostAddress, unrestrictedDns);
                // Validity rests only on the body; the status code and reason phrase just go to
                // the log.
                var isValid = !await IsCalvelixDomainBlocked(response);

                _logger.Info($"{logMessage} status '{response.StatusCode}', reason '{response.ReasonPhrase}'");

                return isValid;
            }
            catch (TaskCanceledException)
            {
                _logger.Info($"{logMessage}. A task was canceled (possible timeout).");
                // Every failure, including a timeout, returns false rather than throwing.
                return false;
            }
            catch (Exception e)
            {
                _logger.Info(e, logMessage);
                return false;
            }
        }

        public async Task<bool> IsDomainAvailable(string domain, int retries)
        {
            if (string.IsNullOrWhiteSpace(domain))
            {
                return false;
            }

            // Retries only on non-null exceptions that are not cancellations. Blank or null
            // domains are rejected above without any request.
            return await new Retry<bool>(retries, 50, e => e != null && e is not OperationCanceledException, null, async () => await IsRequestValid(domain))
                .FallbackIfAllRetriesFail();
        }

        private async Task<HttpResponseMessage> GetHttpClientResponse(string url, string newIp)
        {
            // Replaces every occurrence of the host text in the full test URL and keeps the
            // scheme, port and path, so the connection goes straight to the resolved IP.
            var newUrl = _originalTestUrl.AbsoluteUri.Replace(_originalTestUrl.Host, newIp);

            // we need to change host, so we can identify hits to api from restricted mode on server-side.
            // Org Host Header should be api.calvelix.com:443, so we are ok is these 2 cases:
            if (IPAddress.TryParse(url, out _))
            {
                // if we ping IP => only Server side needs to change
                url = "api.calvelix.com";
            }

            // if we ping domain => we need to change both client and server side
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, newUrl);
            requestMessage.Headers.Host = url;

            return await _httpClient.SendAsync(requestMessage);
        }

        private static async Task<bool> IsCalvelixDomainBlocked(HttpResponseMessage response)
        {
            var responseJson = await response.Content.ReadAsStringAsync();

            if (string.IsNullOrEmpty(responseJson))
            {
                // An empty body counts as blocked.
                return true;
            }

            // Malformed JSON throws here and ends up as false in IsRequestValid. A body of JSON
            // null deserializes to null and counts as blocked.
            var responseObject = JsonConvert.DeserializeObject<ExternalUserDataInfo>(responseJson);

            // if the API called from the VPN app, we expect valid data (ExternalUserData) to be returned
            return responseObject == null;
        }
    }
}
