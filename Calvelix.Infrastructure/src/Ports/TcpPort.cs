/*
 * Checks a TCP port by connecting to a host and reading until the reply contains the port number,
 * then stores the verdict in IsOpen. Each attempt runs inside the injected Polly policy, so retry
 * behaviour comes from the policy passed in. Exceptions such as the connect timeout are raised
 * inside the policy's Execute.
 */
using System.Net.Sockets;
using Polly;
using System;
using System.IO;
using System.Text;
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
            // IsOpen is assigned only when the policy returns a value. If an exception escapes the
            // policy, IsOpen keeps its previous value.
            IsOpen = _retryPolicy.Execute(() => GetIsPortOpen(url));
        }

        private bool GetIsPortOpen(string url)
        {
            TcpClient tcpClient = new TcpClient();

            try
            {
                var asyncResult = tcpClient.BeginConnect(url, PortNumber, null, null);

                // Waits at most 5 seconds for the connect, and a timeout becomes a PortException.
                // A refused connection also signals the handle, so that failure surfaces at
                // GetStream, which throws on a client that is not connected.
                if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5)))
                {
                    throw new PortException("Connection timeout");
                }

                using (NetworkStream networkStream = tcpClient.GetStream())
                {
                    networkStream.ReadTimeout = 5000;
                    
                    using (StreamReader sr = new StreamReader(networkStream, Encoding.UTF8))
                    {
                        // Reading stops once the port number arrives or the server closes the
                        // stream; the 5 second read timeout before that throws. For port 443, a
                        // reply such as "ok 443" passes.
                        var reply = new StringBuilder();
                        var buffer = new char[1024];
                        int read;
                        while (!reply.ToString().Contains($"{PortNumber}") && (read = sr.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            reply.Append(buffer, 0, read);
                        }

                        return reply.ToString().Contains($"{PortNumber}");
                    }
                }
            }
            finally
            {
                // Runs on every path, including timeouts and read errors, so the socket is always
                // released.
                tcpClient.Close();
            }
        }
    }
}
