/*
 * Fetches the current server incident text from the status client and returns an empty string when
 * the API call fails.
 */
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.ServerIncident;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.ServerIncident
{
    public class ServerIncident : IServerIncident
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IServerStatusClient _client;

        public ServerIncident(IServerStatusClient client)
        {
            _client = client;
        }

        public async Task<string> GetServerIncidentStatus()
        {
            try
            {
                // The call is bounded to 15 seconds. Only exceptions that IsApiException accepts
                // are logged and turned into an empty string; others propagate.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15));
                return await _client.GetIncidentInfo(cts.Token).ConfigureAwait(false);
            }
            catch (Exception ex) when (ExceptionHelper.IsApiException(ex))
            {
                Logger.Error(ex, "[Server Incident Exception]");
                return string.Empty;
            }
        }
    }
}
