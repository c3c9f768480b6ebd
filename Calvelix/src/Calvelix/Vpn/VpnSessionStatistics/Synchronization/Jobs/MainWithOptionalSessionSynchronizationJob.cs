/*
 * Runs one main synchronization job and then, depending on its result, a set of optional jobs; the
 * caller receives only the main job's outcome.
 */
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.API.Analytics.Models;
using Calvelix.Utilities;

namespace Calvelix.Vpn.VpnSessionStatistics.Synchronization.Jobs
{
    public class MainWithOptionalSessionSynchronizationJob : ISessionStatsSynchronizationJob
    {
        private readonly ISessionStatsSynchronizationJob _mainSynchronizationJob;
        private readonly ISessionStatsSynchronizationJob[] _optionalSynchronizationJobs;

        public MainWithOptionalSessionSynchronizationJob(
            ISessionStatsSynchronizationJob mainSynchronizationJob,
            params ISessionStatsSynchronizationJob[] optionalSynchronizationJobs)
        {
            _mainSynchronizationJob = mainSynchronizationJob;
            _optionalSynchronizationJobs = optionalSynchronizationJobs;
        }

        public async Task<Result> Execute<T>(T stats) where T : SessionAnalytics
        {
            var result = await _mainSynchronizationJob.Execute(stats);
            // The optional run is handed to OnSuccessAsync, so it depends on the main result
            // succeeding. The optional jobs' own results are ignored, and the main result is
            // returned unchanged.
            await result.OnSuccessAsync(async () => { await ExecuteOptionalJobs(stats); });
            return result;
        }

        private async Task ExecuteOptionalJobs<T>(T stats) where T : SessionAnalytics
        {
            // Optional jobs run one after another, in the order given to the constructor. If none
            // are passed, params supplies an empty array and nothing runs.
            foreach (var synchronizationJob in _optionalSynchronizationJobs)
            {
                await synchronizationJob.Execute(stats);
            }
        }
    }
}
