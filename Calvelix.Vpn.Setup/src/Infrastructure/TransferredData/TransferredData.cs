/*
 * Measures bytes sent and received on the VPN network interface since the current connection
 * began. When the state becomes Connected, the protocol changes or a transferred-data event
 * arrives, it asks the status provider for the active interface and records that interface's IPv4
 * byte counters as a baseline. GetTransferredData reports the current counters minus that
 * baseline, taking an async lock around each read.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.TransferredData;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Settings.Events;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.TransferredData
{
    public class TransferredData : ITransferredData, IListenVpnStateChange, IListenTransferredDataChanged, IListenVpnProtocolChanged
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly AsyncLock locker = new AsyncLock();
        private readonly IComputerVpnStatusProvider computerVpnStatusProvider;

        /// <summary>
        /// Baselines set by UpdateTransferredData; until one is taken they are zero, so readings
        /// are the interface's raw totals.
        /// </summary>
        private long bytesUploadedAtStartOfTheConnection;
        private long bytesDownloadedAtStartOfTheConnection;
        private NetworkInterface activeNetworkInterface;

        public TransferredData(IComputerVpnStatusProvider computerVpnStatusProvider) {
            this.computerVpnStatusProvider = computerVpnStatusProvider;
        }

        /// <summary>
        /// The flag is ignored: any notification resets the baseline, so reported totals restart
        /// near zero.
        /// </summary>
        public async void OnTransferredDataChanged(bool isChanged) {
            await UpdateTransferredData();
        }

        public async void OnVpnProtocolChanged(VpnProtocol protocol) {
            await UpdateTransferredData();
        }

        /// <summary>
        /// Other states keep the previous interface and baseline.
        /// </summary>
        public async void OnVpnStateChange(VpnStateChangedEventArgs args) {
            if (args.State == VpnState.Connected) {
                await UpdateTransferredData();
            }
        }

        public async Task<TransferredDataEntry> GetTransferredData() {
            // Task.Run moves the lock wait and the statistics query off the caller's thread.
            return await Task.Run(async () => await GetTransferredDataForCurrentSession());
        }
        
        private async Task<TransferredDataEntry> GetTransferredDataForCurrentSession() {
            using var _ = await locker.LockAsync();

            // With no known interface it looks one up and reports zero this time; a later call
            // reads the interface, still against the existing baseline.
            if (activeNetworkInterface == null) {
                await UpdateActiveNetworkInterface();
                return new TransferredDataEntry(0, 0);
            }

            try {
                var stats = activeNetworkInterface.GetIPv4Statistics();
                // Example: baseline sent 1,000 and interface now at 4,500 gives 3,500 uploaded.
                return new TransferredDataEntry(stats.BytesSent - bytesUploadedAtStartOfTheConnection, stats.BytesReceived - bytesDownloadedAtStartOfTheConnection);
            } catch (NetworkInformationException e) {
                logger.Error(e, "Could not get network interface IPv4 statistics. Network interface no longer exists");
                return new TransferredDataEntry(0, 0);
            }
        }

        private async Task UpdateTransferredData() {
            try {
                await UpdateActiveNetworkInterface();

                // When no interface is found, the previous baseline stays in place.
                if (activeNetworkInterface != null) {
                    var stats = activeNetworkInterface.GetIPv4Statistics();
                    bytesDownloadedAtStartOfTheConnection = stats.BytesReceived;
                    bytesUploadedAtStartOfTheConnection = stats.BytesSent;
                }
            } catch (NetworkInformationException e) {
                logger.Error(e, "Could not get network interface IPv4 statistics. Network interface no longer exists");
            }
        }

        private async Task UpdateActiveNetworkInterface() {
            activeNetworkInterface = await computerVpnStatusProvider.GetActiveCalvelixNetworkInterface();
        }
    }
}
