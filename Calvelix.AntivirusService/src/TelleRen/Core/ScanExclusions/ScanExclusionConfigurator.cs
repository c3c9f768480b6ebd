/*
 * Adds, removes and lists scan exclusion paths by forwarding each request to an injected exclusion
 * client, sending multi-path changes one path at a time.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Exclusions;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.ScanExclusions
{
    public class ScanExclusionConfigurator : IScanExclusionConfigurator
    {
        private readonly IScanExclusionClient _exclusionClient;

        public ScanExclusionConfigurator(IScanExclusionClient exclusionClient)
        {
            _exclusionClient = exclusionClient;
        }

        public async Task AddExcludedPaths(string[] addedPaths)
        {
            // Each call is awaited before the next starts, in array order. If one fails, the
            // remaining paths are skipped and earlier ones stay applied. An empty array makes no
            // calls.
            foreach (var addedPath in addedPaths)
            {
                await _exclusionClient.AddExcludedPath(addedPath);
            }
        }

        public async Task RemoveExcludedPaths(string[] removedPaths)
        {
            foreach (var removedPath in removedPaths)
            {
                await _exclusionClient.RemoveExcludedPath(removedPath);
            }
        }

        public async Task<string[]> GetExcludedPaths()
        {
            return await _exclusionClient.GetExcludedPaths();
        }
    }
}
