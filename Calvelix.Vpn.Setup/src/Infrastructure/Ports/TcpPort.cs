/*
 * Checks whether a TCP port is reachable on a host by connecting and reading until the reply
 * contains "port: N". The check runs inside the injected retry policy, and IsOpen is set to its
 * final result.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Text;
using Polly;
using Calvelix.Domain.Ports;

namespace Calvelix.Infrastructure.Ports
{
    public class TcpPort : Port
    {
        private readonly ISyncPolicy<bool> _retryPolicy;

        public TcpPort(int port, ISyncPolicy<bool> retryPolicy) : base(port)
        {
            _retryPolicy = retryPolicy;
        }

        public override void IsPortOpen(string url)
        {
            // A thrown exception or a false result goes to the retry policy, which decides whether
            // to try again. If the policy does not handle it, the exception propagates out of
            // IsPortOpen.
            IsOpen = _retryPolicy.Execute(() => IsTcpPortAvailable(url));
        }

        private bool IsTcpPortAvailable(string url)
        {
            using var tcpClient = new TcpClient();

            var connectionSucceeded = tcpClient
                .BeginConnect(url, PortNumber, null, null)
                .AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5));

            if (!connectionSucceeded)
            {
                // Throwing instead of returning false lets an exception-handling policy count a
                // timeout as a retryable failure.
                throw new Exception("No Response");
            }

            NetworkStream networkStream = tcpClient.GetStream();
            
            try
            {
                networkStream.ReadTimeout = 5000;

                using var streamReader = new StreamReader(networkStream, Encoding.UTF8);

                // Reads until the reply names the port or the server closes the connection; a
                // server that stays silent longer than the 5000 ms read timeout makes this throw.
                var response = new StringBuilder();
                var buffer = new char[1024];
                int read;
                while (!response.ToString().Contains($"port: {PortNumber}") && (read = streamReader.Read(buffer, 0, buffer.Length)) > 0)
                {
                    response.Append(buffer, 0, read);
                }

                // For PortNumber 443 the reply must contain "port: 443". A closed connection
                // without it gives false.
                return response.ToString().Contains($"port: {PortNumber}");
            }
            finally
            {
                networkStream?.Dispose();
            }
        }
    }
}
