/*
 * Checks a TCP port by connecting to a checker host on that port and reading its reply, counting
 * the port as open only if the reply text includes the port number. IsPortOpen runs the check
 * through the injected Polly policy and stores the policy's boolean result in IsOpen. A connect
 * timeout, a read timeout or a socket error inside the check reaches the policy as an exception.
 * Whether that exception is retried or rethrown is up to the policy.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Polly;
using Calvelix.Infrastructure.Networking.Ports.Exceptions;

namespace Calvelix.Infrastructure.Networking.Ports
{
    public class TcpPort : Port
    {
        private readonly ISyncPolicy<bool> _retryPolicy;

        public TcpPort(
            int port,
            ISyncPolicy<bool> retryPolicy,
            TimeSpan portCheckTimeout)
            : base(port, portCheckTimeout)
        {
            _retryPolicy = retryPolicy;
        }

        public override void IsPortOpen(string url)
        {
            // If the policy lets an exception escape, this assignment never happens and IsOpen
            // keeps its previous value.
            IsOpen = _retryPolicy.Execute(() => GetIsPortOpen(url));
        }

        private bool GetIsPortOpen(string url)
        {
            TcpClient client = new TcpClient();

            try
            {
                var result = client.BeginConnect(url, PortNumber, null, null);

                // BeginConnect returns at once; waiting on its handle is what bounds the connect
                // attempt to PortCheckTimeout.
                if (!result.AsyncWaitHandle.WaitOne(PortCheckTimeout))
                {
                    throw new PortException("Connection timeout");
                }

                using (var netStream = client.GetStream())
                {
                    // ReadTimeout is in milliseconds, so a 2.5 second timeout becomes 2500 here.
                    netStream.ReadTimeout = (int)PortCheckTimeout.TotalMilliseconds;

                    using (var reader = new StreamReader(netStream, Encoding.UTF8))
                    {
                        // The port counts as open only if the checking server's reply contains the
                        // port number as text, e.g. "443". Reading stops once the number arrives or
                        // the server closes the connection; a read timeout before that throws.
                        var reply = new StringBuilder();
                        var buffer = new char[1024];
                        int read;
                        while (!reply.ToString().Contains($"{PortNumber}") && (read = reader.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            reply.Append(buffer, 0, read);
                        }

                        return reply.ToString().Contains($"{PortNumber}");
                    }
                }
            }
            finally
            {
                // Runs on every path, including the timeout throw, so the client is closed even
                // when the connect never finished.
                client.Close();
            }
        }
    }
}
