/*
 * Receives the browser redirect of an external sign-in on a loopback TCP port.
 * GetHttpListenerResponse starts listening, opens the request URI in the default browser, accepts
 * one connection, parses the query string from the GET line into a dictionary and answers with the
 * given HTML. ExtractCode then checks that dictionary for an error, a code and a matching state.
 * BuildUri assembles the outgoing request URI by joining parameters onto an endpoint. Cancellation
 * of the wait is rethrown, while other failures are logged and an empty or partial result is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Errors;

namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener
{
    public sealed partial class HttpListenerClient : IHttpListenerClient, IDisposable
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Kept in a field so Dispose can release it too; it is also disposed in the finally block
        /// after each call.
        /// </summary>
        private TcpClient _client;

        internal HttpListenerClient()
        {
        }

        public void Dispose() => _client?.Dispose();

        public async Task<Dictionary<string, string>> GetHttpListenerResponse(string requestUri, string responseString,
            int port, CancellationToken token)
        {
            // The listener is started before the browser opens, so a redirect that arrives quickly
            // still finds the port listening.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();

            OpenRequestInBrowser(requestUri);
            var parsedResponse = new Dictionary<string, string>();
            try
            {
                // Only one connection is accepted; cancelling the token ends the wait with
                // OperationCanceledException, which is logged and rethrown.
                _client = await listener.AcceptTcpClientAsync(token);
                var response = ReadString(_client);
                parsedResponse = ParseResponse(response);
                await WriteStringAsync(_client, responseString);
            }
            catch (OperationCanceledException)
            {
                _logger.Warn("Browser Session Expired");
                throw;
            }
            catch (Exception e)
            {
                // Any other exception is swallowed, and the method returns whatever parsedResponse
                // holds: empty if parsing was not reached, filled if only the reply failed.
                _logger.Error("HttpHandler exception: " + e.Message);
            }
            finally
            {
                _client?.Dispose();
                listener.Stop();
            }

            return parsedResponse;
        }

        /// <summary>
        /// Checks run in a fixed order: provider error first, then presence of code, presence of
        /// state and finally an exact state match. A missing state and a mismatched state raise the
        /// same exception type.
        /// </summary>
        internal static string ExtractCode(Dictionary<string, string> response, string state)
        {
            if (response.ContainsKey("error"))
            {
                _logger.Error("Failed to get external authentication provider code and state: " + response["error"]);
                throw new DomainException(DomainExceptionTypes.ExternalAuthenticationFailed);
            }
            if (!response.ContainsKey("code"))
            {
                _logger.Error("Failed to get code");
                throw new DomainException(DomainExceptionTypes.FailExternalAuthenticationToken);
            }
            var code = response["code"];
            if (!response.ContainsKey("state"))
            {
                _logger.Error("Failed to get state");
                throw new DomainException(DomainExceptionTypes.ExternalAuthenticationStateMissing);
            }
            if (response["state"] != state)
            {
                _logger.Error("Incoming state not equals sent State");
                throw new DomainException(DomainExceptionTypes.ExternalAuthenticationStateMissing);
            }

            return code;
        }

        internal static string BuildUri(string endpoint, Dictionary<string, string> authRequestParameters)
        {
            // Plain concatenation with no escaping, so keys and values must already be URL-safe
            // and the endpoint must already end with its '?'. For example, "/auth?" with {a:1,
            // b:2} gives "/auth?a=1&b=2".
            var queryString = string.Join("&", authRequestParameters.Select(x => x.Key + "=" + x.Value).ToArray());
            return endpoint + queryString;
        }

        private static Dictionary<string, string> ParseResponse(string response)
        {
            // The regex captures the text between "GET /?" and the following " HTTP", so "GET
            // /?code=x&state=y HTTP/1.1" yields "code=x&state=y". Any other request line gives an
            // empty dictionary.
            var match = GetHttpResponseRegex().Match(response);
            return
                match.Success ?
                    DecodeQueryParameters(new Uri("https://www.temp.com?" + match.Groups[1].Value)) :
                    new Dictionary<string, string>();
        }

        private static Dictionary<string, string> DecodeQueryParameters(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (uri.Query.Length == 0)
            {
                return new Dictionary<string, string>();
            }

            // Splits pairs on '&' or ';', then each pair on '='. Extra '=' parts are joined back
            // into the value, a missing value becomes "", and repeated keys are merged with
            // commas. Example: "a=1&a=2&b=x=y&c" gives a:"1,2", b:"x=y", c:"".
            return uri.Query.TrimStart('?')
                .Split(new[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(parameter => parameter.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries))
                .GroupBy(parts => Uri.UnescapeDataString(parts[0]),
                    parts => Uri.UnescapeDataString(parts.Length > 2 ? string.Join("=", parts, 1, parts.Length - 1) :
                        (parts.Length > 1 ? parts[1] : "")))
                .ToDictionary(grouping => grouping.Key, grouping => string.Join(",", grouping));
        }

        private static string ReadString(TcpClient client)
        {
            // Each read takes at most one receive-buffer's worth of bytes; larger requests are
            // gathered over several loop passes.
            var buffer = new byte[client.ReceiveBufferSize];

            using var ms = new MemoryStream();
            var networkStream = client.GetStream();
            // Waits for the first bytes, then stops as soon as no more bytes are waiting, so only
            // data already received after that is returned.
            do
            {
                var read = networkStream.Read(buffer, 0, buffer.Length);

                // A read of zero bytes means the peer closed the connection, so reading stops.
                if (read <= 0) break;

                ms.Write(buffer, 0, read);
            } while (networkStream.DataAvailable);

            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Writes a minimal HTTP/1.0 reply on a thread-pool task. Disposing the StreamWriter also
        /// closes the network stream, so nothing more can be sent on this client afterwards.
        /// </summary>
        private static Task WriteStringAsync(TcpClient client, string str)
        {
            return Task.Run(() =>
            {
                // UTF8Encoding(false) keeps a byte-order mark out of the status line.
                using var sw = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                sw.Write("HTTP/1.0 200 OK");
                sw.Write(Environment.NewLine);
                sw.Write("Content-Type: text/html; charset=UTF-8");
                sw.Write(Environment.NewLine);
                sw.Write("Content-Length: " + str.Length);
                sw.Write(Environment.NewLine);
                sw.Write(Environment.NewLine);
                sw.Write(str);
            });
        }

        private static void OpenRequestInBrowser(string requestUri)
        {
            try
            {
                // UseShellExecute is needed so the URI opens in the default handler instead of
                // being run as an executable.
                Process.Start(new ProcessStartInfo(requestUri) { UseShellExecute = true });
            }
            catch (Win32Exception exc)
            {
                // The failure is only logged, so the caller still waits for a connection that may
                // never come until its token is cancelled.
                _logger.Error(exc);
            }
        }

        [GeneratedRegex("GET\\s/\\?(.+)\\sHTTP")]
        private static partial Regex GetHttpResponseRegex();
    }
}
