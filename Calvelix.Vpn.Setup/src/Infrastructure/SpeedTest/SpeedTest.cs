/*
 * Facade that forwards speed and latency measurements to the three socket classes and resolves
 * hosts through the DNS resolver. Upload and download pass default byte thresholds of 15,000,000
 * and 25,000,000 to the sockets as bufferSize.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.DnsResolving;
using Calvelix.Domain.Errors;
using Calvelix.Domain.SpeedTest;
using Calvelix.Infrastructure.SpeedTest.Sockets;

namespace Calvelix.Infrastructure.SpeedTest
{
    public class SpeedTest : ISpeedTest
    {
        private readonly UploadSocket _uploadSocket;
        private readonly DownloadSocket _downloadSocket;
        private readonly LatencySocket _latencySocket;
        private readonly IDnsResolver _dnsResolver;

        public SpeedTest(UploadSocket uploadSocket, DownloadSocket downloadSocket, LatencySocket latencySocket, IDnsResolver dnsResolver)
        {
            _uploadSocket = uploadSocket;
            _downloadSocket = downloadSocket;
            _latencySocket = latencySocket;
            _dnsResolver = dnsResolver;
        }

        public async Task<double> GetUploadSpeed(string url, CancellationToken token, int bufferSize = 15000000)
        {
            return await _uploadSocket.GetSpeed(url, bufferSize, token);
        }

        public async Task<double> GetDownloadSpeed(string url, CancellationToken token, int bufferSize = 25000000)
        {
            return await _downloadSocket.GetSpeed(url, bufferSize, token);
        }
        
        public long GetLatency(string url, CancellationToken token)
        {
            return _latencySocket.GetLatency(url, token);
        }

        public async Task<string> GetHost(string connectionName)
        {
            try
            {
                // Passing CancellationToken.None means the caller cannot cancel the resolution.
                return await _dnsResolver.Resolve(connectionName, CancellationToken.None);
            }
            catch (DomainException)
            {
                // A failed resolution returns the input name unchanged instead of an exception.
                return connectionName;
            }
        }
    }
}
