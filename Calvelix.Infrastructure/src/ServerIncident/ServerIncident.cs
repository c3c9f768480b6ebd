/*
 * Fetches the server incident text from the status API and gives up after 15 seconds.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.ServerIncident;

namespace Calvelix.Infrastructure.ServerIncident
{
    public class ServerIncident : IServerIncident
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IServerStatusClient _client;

        public ServerIncident(IServerStatusClient client)
        {
            _client = client;
        }

        public async Task<string> GetServerIncidentStatus()
        {
            try
            {
                using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(15));
                return await _client.GetIncidentInfo(cancellationTokenSource.Token);
            }
            catch (Exception e) when (e.IsApiException())
            {
                _logger.Error(e, "Failed to get server status");
                // API failures are logged and return an empty string; other exceptions reach the
                // caller.
                return string.Empty;
            }
        }
    }
}
