/*
 * Fetches a plain-text incident notice over a dedicated HttpClient. The constructor builds that
 * client from the given base URL, with a resiliency handler and a DNS-resolving handler in its
 * pipeline.
 */
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Providers;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.API
{
    public class ServerStatusClient : IServerStatusClient
    {
        readonly HttpClient _client;

        public ServerStatusClient(string baseUrl, string userAgent,
                                  IHostnameResolverProvider hostnameResolverProvider, IHttpClientFactory httpClientFactory,
                                  ResiliencyHandler resiliencyHandler)
        {
            _client = httpClientFactory.Create(baseUrl, new HttpClientHandler(), new DelegatingHandler[] { resiliencyHandler, new DnsResolvingHandler(hostnameResolverProvider) });

            _client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
            // Sends Connection: close, so each request opens a fresh connection instead of reusing
            // a pooled one.
            _client.DefaultRequestHeaders.ConnectionClose = true;
        }

        public async Task<string> GetIncidentInfo(CancellationToken cancellationToken)
        {
            var response = await _client.GetAsync(@"/incidents/info.txt", cancellationToken);

            if (!response.IsSuccessStatusCode) return string.Empty;

            // Reached only on success. The body is read without the caller's token, so cancelling
            // after the headers arrive does not interrupt the read. Surrounding whitespace is
            // trimmed.
            return (await response.Content.ReadAsStringAsync(CancellationToken.None)).Trim();
        }
    }
}
