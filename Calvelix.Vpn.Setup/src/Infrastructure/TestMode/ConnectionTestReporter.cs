/*
 * Turns the raw results of one VPN connection test into a ConnectionTestReport and posts it to the
 * connection-test API. The public Report builds the fields from the HTTP response, the ping reply
 * and the error text, and reads the device id from settings. It then hands the report to the
 * private overload. That overload sends it with a 30-second limit and logs, instead of rethrowing,
 * any exception recognized as an API exception.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;

namespace Calvelix.Infrastructure.TestMode
{
    public class ConnectionTestReporter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IConnectionTestClient _connectionTestClient;
        private readonly string _appVersion;
        private readonly SettingsStorage _settings;

        public ConnectionTestReporter(IConnectionTestClient connectionTestClient, string appVersion, SettingsStorage settings)
        {
            _connectionTestClient = connectionTestClient;
            _appVersion = appVersion;
            _settings = settings;
        }
        
        public async Task Report(
            DateTime startTime,
            HttpResponseMessage httpResponse,
            PingReply pingReply,
            string connectionError,
            int connectionAttempt,
            double testDuration,
            VpnProtocol testProtocol,
            string location
        )
        {
            // A null response gives code 0 and an empty ExternalIp. Otherwise the response body is
            // read as the external IP, with trailing newlines removed. HasConnected needs a
            // positive attempt number and no error text, while TestStatus needs both HTTP 200 and
            // a successful ping. A null ping reply makes PingSuccess false and Latency 0. The
            // start time uses the round-trip "o" format.
            var report = new ConnectionTestReport
            {
                DeviceId = await _settings.GetDeviceId(),
                AppVersion = _appVersion,
                Location = location,
                Protocol = testProtocol.ToString(),
                SuccessfulAttempt = connectionAttempt,
                HasConnected = connectionAttempt > 0 && string.IsNullOrEmpty(connectionError),
                ErrorMessage = connectionError,
                HttpResponseCode = (int?) httpResponse?.StatusCode ?? 0,

                ExternalIp = httpResponse != null
                    ? (await httpResponse.Content.ReadAsStringAsync()).TrimEnd('\n')
                    : string.Empty,

                PingSuccess = pingReply?.Status == IPStatus.Success,
                Latency = pingReply?.RoundtripTime ?? 0,

                TestStatus = (int?) httpResponse?.StatusCode == 200 &&
                             pingReply?.Status == IPStatus.Success,
                TestStartTime = startTime.ToString("o"),
                TestDuration = testDuration
            };

            await Report(report);
        }

        private async Task Report(ConnectionTestReport postApiModel)
        {
            try
            {
                // The source is disposed after the post, which also ends its 30-second timer.
                using (var cancelTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
                {
                    await _connectionTestClient.PostConnectionTestReport(postApiModel, cancelTokenSource.Token);
                }
            }
            catch (Exception e) when (e.IsApiException())
            {
                Logger.Error(e, "Issue with Sending ConnectionTestReport");
            }
        }
    }
}
