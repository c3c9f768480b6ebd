/*
 * Reports bytes downloaded and uploaded over the VPN network interface since a baseline, by
 * subtracting baseline counters from the interface's IPv4 statistics. The cached interface and
 * both baselines are shared state, and an async lock keeps GetTransferredData and ResetData from
 * interleaving. ResetData looks the interface up again and captures the baseline.
 * GetTransferredData only looks the interface up when none is cached, and it reports zero for that
 * call.
 */
using NLog;
using Calvelix.Infrastructure.Networking.VPN;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Utilities;
using System.Net.NetworkInformation;

namespace Calvelix.Service.Features.VpnConnection.Providers;

public class TransferredDataProvider : ITransferredDataProvider
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IComputerVpnStatusProvider _computerVpnStatusProvider;

    /// <summary>
    /// Stays null while the status provider returns no interface, so each GetTransferredData call
    /// retries the lookup.
    /// </summary>
    private NetworkInterface? _activeInterface;
    /// <summary>
    /// Zero means no baseline yet: the next positive counter reading becomes the baseline.
    /// </summary>
    private long _initialBytesReceived;
    private long _initialBytesSent;

    private readonly AsyncLock _asyncLock = new();

    public TransferredDataProvider(
        IComputerVpnStatusProvider computerVpnStatusProvider)
    {
        _computerVpnStatusProvider = computerVpnStatusProvider;
    }

    public async Task<TransferredData> GetTransferredData()
    {
        using var _ = await _asyncLock.LockAsync();

        if (_activeInterface is null)
        {
            await UpdateInterface();
            return TransferredData.Zero;
        }

        try
        {
            var ipStats = _activeInterface.GetIPv4Statistics();
            var bytesReceived = ipStats.BytesReceived;
            var bytesSent = ipStats.BytesSent;

            // Lazy baseline capture: with a baseline of 0 and a reading of 5000, the baseline
            // becomes 5000 and 0 is reported; a later reading of 8000 then reports 3000.
            if (_initialBytesReceived == 0 && bytesReceived > 0)
            {
                _initialBytesReceived = bytesReceived;
            }

            if (_initialBytesSent == 0 && bytesSent > 0)
            {
                _initialBytesSent = bytesSent;
            }

            var downloadedBytes = bytesReceived - _initialBytesReceived;
            var uploadedBytes = bytesSent - _initialBytesSent;

            // A reading of 1000 against a baseline of 5000 gives -4000; clearing both baselines
            // lets the next call capture fresh ones.
            if (uploadedBytes < 0 || downloadedBytes < 0)
            {
                // Inconsistent data due to reconnecting, need to request again
                _initialBytesReceived = 0;
                _initialBytesSent = 0;
                return TransferredData.Zero;
            }

            return new TransferredData
            {
                DownloadedBytes = downloadedBytes,
                UploadedBytes = uploadedBytes
            };
        }
        catch (Exception ex)
        {
            // Failures report zero but keep the cached interface and baselines unchanged.
            _logger.Warn(ex, "Couldn't get VPN network interface info.");
            return TransferredData.Zero;
        }
    }

    public async Task ResetData()
    {
        using var _ = await _asyncLock.LockAsync();

        try
        {
            await UpdateInterface();

            // If no interface is found, the old baselines stay in place; on an exception they also
            // stay, and the error is logged.
            if (_activeInterface is not null)
            {
                var ipStats = _activeInterface.GetIPv4Statistics();
                _initialBytesReceived = ipStats.BytesReceived;
                _initialBytesSent = ipStats.BytesSent;
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Couldn't get VPN network interface info.");
        }
    }


    private async Task UpdateInterface()
    {
        _activeInterface = await _computerVpnStatusProvider.GetActiveCalvelixNetworkInterface();
    }
}
