/*
 * Fetches the antivirus service's feature status through the diagnostics hub of a shared hub
 * connection and returns it wrapped in a FluentResults Result.
 */
using System.Threading.Tasks;

using FluentResults;

using Calvelix.AntivirusService.Contracts.Diagnostics.Hubs;
using Calvelix.AntivirusService.Contracts.Diagnostics.Models;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public class AntivirusDiagnosticsClient : IAntivirusDiagnosticsClient
    {
        private readonly IAntivirusHubConnection _antivirusConnection;

        public AntivirusDiagnosticsClient(IAntivirusHubConnection antivirusConnection)
        {
            _antivirusConnection = antivirusConnection;
        }

        public async Task<Result<FeatureStatus>> GetFeatureStatus()
        {
            // The lambda picks which hub method to invoke, and the reply is typed as
            // FeatureStatus.
            return await _antivirusConnection.DiagnosticsHub.Get<FeatureStatus>(h => h.GetFeatureStatus());
        }
    }
}
