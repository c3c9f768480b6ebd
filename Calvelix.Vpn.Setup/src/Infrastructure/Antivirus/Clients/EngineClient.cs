/*
 * Asks the antivirus service, through the engine hub of the injected connection, whether realtime
 * protection has finished initializing, and returns that answer as an awaitable boolean.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Hubs;
using Calvelix.Infrastructure.Utils;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies.Extensions;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public class EngineClient : IEngineClient
    {
        private readonly IAntivirusHubConnection antivirusConnection;

        public EngineClient(IAntivirusHubConnection antivirusConnection)
        {
            this.antivirusConnection = antivirusConnection;
        }

        public async Task<bool> IsRealtimeProtectionInitialized()
        {
            // The lambda names the hub server method that Get should call, and the awaited boolean
            // is handed back to the caller unchanged.
            return await antivirusConnection.EngineHub.Get(hubServer => hubServer.IsRealtimeProtectionInitialized());
        }
    }
}
