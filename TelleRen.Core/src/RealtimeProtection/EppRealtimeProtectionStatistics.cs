/*
 * Gives realtime-protection statistics through the realtime protection client. The scanned-file
 * count is the LocalScanCount of a fresh statistics fetch on each call, and a reset is passed
 * straight to the client.
 */
using System.Threading.Tasks;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.RealtimeProtection
{
    public class EppRealtimeProtectionStatistics : IRealtimeProtectionStatistics
    {
        private readonly IRealtimeProtectionClient _realtimeProtectionClient;

        public EppRealtimeProtectionStatistics(IRealtimeProtectionClient realtimeProtectionClient)
        {
            _realtimeProtectionClient = realtimeProtectionClient;
        }

        public async Task<ulong> GetScannedFilesCount()
        {
            var statisticValues = await _realtimeProtectionClient.GetStatistics();
            return statisticValues.LocalScanCount;
        }

        /// <summary>
        /// Returns the client's task without awaiting it, so any failure shows up when the caller
        /// awaits it.
        /// </summary>
        public Task ResetStatistics()
        {
            return _realtimeProtectionClient.ResetStatistics();
        }
    }
}
