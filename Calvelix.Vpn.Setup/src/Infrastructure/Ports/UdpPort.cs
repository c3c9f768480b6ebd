/*
 * Checks a UDP port by sending the ASCII datagram "test" and expecting a reply that contains
 * "port: N". The check runs inside the injected retry policy.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Polly;
using Calvelix.Domain.Ports;

namespace Calvelix.Infrastructure.Ports
{
    public class UdpPort : Port
    {
        private readonly ISyncPolicy<bool> _retryPolicy;

        public UdpPort(int port, ISyncPolicy<bool> retryPolicy) : base(port)
        {
            _retryPolicy = retryPolicy;
        }

        public override void IsPortOpen(string url)
        {
            IsOpen = _retryPolicy.Execute(() => IsUdpPortAvailable(url));
        }

        private bool IsUdpPortAvailable(string url)
        {
            using var udpClient = new UdpClient();

            // The timeouts make Receive throw a SocketException after 5 seconds of silence rather
            // than block. That exception goes to the retry policy.
            using var udpClientSend = new UdpClient(url, PortNumber) {Client = {ReceiveTimeout = 5000, SendTimeout = 5000}};
            
            var sendBytes = Encoding.ASCII.GetBytes("test");
            udpClientSend.Send(sendBytes, sendBytes.Length);

            // The endpoint is only a starting value; Receive overwrites it with the sender's
            // address.
            var endPoint = new IPEndPoint(IPAddress.Any, 0);
            var receiveBytes = udpClientSend.Receive(ref endPoint);
            
            var response = Encoding.ASCII.GetString(receiveBytes, 0, receiveBytes.Length);
            
            // For PortNumber 1194 the reply must contain "port: 1194".
            return response.Contains($"port: {PortNumber}");
        }
    }
}
