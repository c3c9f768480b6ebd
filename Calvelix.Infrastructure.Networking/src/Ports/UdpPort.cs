/*
 * Checks a UDP port by sending one newline datagram to the checker host and counting the port as
 * open if the single reply datagram contains the port number as text. As with the TCP check,
 * IsPortOpen runs this through the injected policy and stores the result in IsOpen. A missing
 * reply surfaces as an exception to that policy rather than as false.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Polly;

namespace Calvelix.Infrastructure.Networking.Ports
{
    public class UdpPort : Port
    {
        private readonly ISyncPolicy<bool> _retryPolicy;

        public UdpPort(
            int port,
            ISyncPolicy<bool> retryPolicy,
            TimeSpan portCheckTimeout) 
            : base(port, portCheckTimeout)
        {
            _retryPolicy = retryPolicy;
        }

        public override void IsPortOpen(string url)
        {
            IsOpen = _retryPolicy.Execute(() => GetIsPortOpen(url));
        }

        private bool GetIsPortOpen(string url)
        {
            UdpClient udpClient = new UdpClient();

            try
            {
                int timeout = (int)PortCheckTimeout.TotalMilliseconds;
                // Constructing with host and port connects the client to that remote endpoint, so
                // Send below needs no endpoint; the timeout applies to both sending and receiving.
                udpClient = new UdpClient(url, PortNumber)
                {
                    Client =
                    {
                        ReceiveTimeout = timeout,
                        SendTimeout = timeout
                    }
                };
                // Receive overwrites this with the sender's endpoint; Any and port 0 only fill the
                // ref argument.
                IPEndPoint remoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
                var testingPayload = Encoding.ASCII.GetBytes("\n");
                udpClient.Send(testingPayload, testingPayload.Length);
                // Only one datagram is read; if none arrives within ReceiveTimeout, Receive throws
                // a SocketException.
                var response = udpClient.Receive(ref remoteIpEndPoint);
                var returnData = Encoding.ASCII.GetString(response, 0, response.Length);

                return returnData.Contains($"{PortNumber}");
            }
            finally
            {
                udpClient.Close();
            }
        }
    }
}
