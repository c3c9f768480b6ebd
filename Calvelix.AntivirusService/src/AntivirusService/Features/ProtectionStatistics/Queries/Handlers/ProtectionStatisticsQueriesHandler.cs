/*
 * Answers ProtectionStatisticsQuery by asking the realtime-protection and net-protection reporters
 * for refreshed statistics and combining one figure from each into a single
 * ProtectionStatisticsResponse.
 */
using MediatR;

using Calvelix.AntivirusService.Features.NetProtection.Reporting.Reporters;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;

using ProtectionStatisticsResponse = Calvelix.AntivirusService.Contracts.ProtectionStatistics.Models.ProtectionStatisticsResponse;


namespace Calvelix.AntivirusService.Features.ProtectionStatistics.Queries.Handlers
{
    public class ProtectionStatisticsQueriesHandler : IRequestHandler<ProtectionStatisticsQuery, ProtectionStatisticsResponse>
    {
        private readonly IRealtimeProtectionStatisticsReporter _realtimeProtectionStatisticsReporter;
        private readonly INetProtectionStatisticsReporter _netProtectionStatisticsReporter;

        public ProtectionStatisticsQueriesHandler(
            IRealtimeProtectionStatisticsReporter realtimeProtectionStatisticsReporter,
            INetProtectionStatisticsReporter netProtectionStatisticsReporter)
        {
            _realtimeProtectionStatisticsReporter = realtimeProtectionStatisticsReporter;
            _netProtectionStatisticsReporter = netProtectionStatisticsReporter;        
        }

        public async Task<ProtectionStatisticsResponse> Handle(ProtectionStatisticsQuery request, CancellationToken cancellationToken)
        {
            // The two reporters are awaited one after the other, realtime first, so the query
            // takes as long as both waits together, and a failure in the first stops the second
            // from running.
            var realtimeProtectionStatistics = await _realtimeProtectionStatisticsReporter.GetRefreshedStatistics();
            var netProtectionStatistics = await _netProtectionStatisticsReporter.GetRefreshedStatistics();

            // Only two values are taken, one from each reporter. For example, 1200 files scanned
            // and 7 malicious websites blocked yield TotalFilesScanned 1200 and
            // TotalWebsitesBlocked 7.
            return new ProtectionStatisticsResponse
            {
                TotalFilesScanned = realtimeProtectionStatistics.TotalFilesScanned,
                TotalWebsitesBlocked = netProtectionStatistics.TotalMaliciousWebsitesBlocked,
            };
        }
    }
}
