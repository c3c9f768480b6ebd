/*
 * Runs a one-shot loopback HTTP receiver for a browser sign-in. It opens the default browser at a
 * request URI, accepts a single TCP connection on a local port, and parses the query string from
 * the HTTP request line. It then replies with a fixed HTML page. ValidateResponse checks the
 * parsed parameters and returns the code only when no error is present and the returned state
 * matches the expected one. GetAuthenticationUrl builds the URI to open, and the accepted
 * connection is kept in a field so Dispose can release it.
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
using Calvelix.API.Extensions;
using Calvelix.Domain.Errors;

namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener
{
    public sealed class HttpListenerClient : IHttpListenerClient, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set by GetHttpListenerResponse and disposed both in its finally block and by Dispose.
        /// </summary>
        private TcpClient _client;

        internal HttpListenerClient()
        {
        }

        public async Task<Dictionary<string, string>> GetHttpListenerResponse(string requestUri, string responseString, int port, CancellationTokenSource cts)
        {
            var localhostListener = new TcpListener(IPAddress.Loopback, port);
            // The listener is bound before the browser is opened, so a quick redirect cannot reach
            // the port before it is listening.
            localhostListener.Start();
            OpenBrowser(requestUri);

            cts ??= new CancellationTokenSource();
            // The using disposes this token source even when the caller supplied it.
            using var tokenSource = cts;

            // One deadline covers the whole wait; on cancellation a TaskCanceledException is
            // logged and rethrown to the caller.
            cts.CancelAfter(TimeSpan.FromMinutes(2));

            var response = new Dictionary<string, string>();

            try
            {
                // Only the first incoming connection is accepted and read.
                _client = await localhostListener.AcceptTcpClientAsync().AsCancellable(cts.Token);
                var value = GetResponseString(_client);
                response = GetQueryParams(value);

                await AnswerBrowser(_client, responseString);
            }
            catch (TaskCanceledException)
            {
                Logger.Warn("The task is aborted. Timeout after 2 minutes");
                throw;
            }
            catch (Exception exception)
            {
                // Other failures are logged and swallowed, so the caller gets an empty dictionary
                // unless parsing had already finished.
                Logger.Error("Accept browser exception error: " + exception.Message);
            }
            finally
            {
                _client?.Dispose();
                cts.Dispose();
                localhostListener.Stop();
            }

            return response;
        }

        internal static string ValidateResponse(Dictionary<string, string> queryString, string state)
        {
            // Checks run in a fixed order: error first, then code, then that state is present and
            // equal; a missing state and a different state both raise StateMismatch.
            if (queryString.ContainsKey("error"))
            {
                Logger.Error("Error in response: " + queryString["error"]);

                throw new DomainException(DomainExceptionTypes.ExternalAuthenticationProviderException);
            }

            if (!queryString.ContainsKey("code"))
            {
                Logger.Error("No login code found");
                throw new DomainException(DomainExceptionTypes.NoLoginCode);
            }

            var result = queryString["code"];

            if (!queryString.ContainsKey("state"))
            {
                Logger.Error("No state param returned");
                throw new DomainException(DomainExceptionTypes.StateMismatch);
            }

            if (queryString["state"] != state)
            {
                Logger.Error("Expected state not in response");
                throw new DomainException(DomainExceptionTypes.StateMismatch);
            }
            return result;
        }

        private static Dictionary<string, string> GetQueryParams(string request)
        {
            var match = Regex.Match(request, @"GET (.+) HTTP/1\.1");
            // The host and port prefix only give Uri an absolute form; just the path and query
            // from the request line matter. For example, "GET /cb?code=a&state=b HTTP/1.1" yields
            // code=a and state=b.
            return match.Success ? GetQueryStrings(new Uri("http://localhost:8107" + match.Groups[1].Value)) : new Dictionary<string, string>();
        }

        private static Dictionary<string, string> GetQueryStrings(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));

            if (uri.Query.Length == 0) return new Dictionary<string, string>();

            // Pairs split on '&' or ';', then on '='. A key without a value maps to "". "x=y=z"
            // gives x mapped to "y=z". Repeated keys join with commas, so "a=1&a=2" gives a mapped
            // to "1,2".
            return uri.Query.TrimStart('?')
                .Split(new [] {'&', ';'}, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries))
                .GroupBy(g => Uri.UnescapeDataString(g[0]), g => Uri.UnescapeDataString(g.Length > 2 ? string.Join("=", g, 1, g.Length - 1) : g.Length > 1 ? g[1] : ""))
                .ToDictionary(g => g.Key, g => string.Join(",", g));
        }

        private static string GetResponseString(TcpClient browserClient)
        {

            string response;
            // Get returned URI
            var buffer = new byte[browserClient.ReceiveBufferSize];

            using (var memBuffer = new MemoryStream())
            {
                var stream = browserClient.GetStream();

                // Waits for the first bytes, then reads only bytes already received after them.
                do
                {
                    var read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0) break;
                    memBuffer.Write(buffer, 0, read);
                } while (stream.DataAvailable);

                response = Encoding.UTF8.GetString(memBuffer.ToArray());
            }
            return response;
        }

        private static async Task AnswerBrowser(TcpClient client, string response)
        {
            var contentResponse = response;
            await Task.Run(() =>
            {
                // UTF8Encoding(false) writes no byte order mark, so the status line is the first
                // thing sent; disposing the writer also closes the network stream.
                using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)))
                {
                    writer.Write("HTTP/1.1 200 OK");
                    writer.Write(Environment.NewLine);
                    writer.Write("Content-Type: text/html; charset=utf-8");
                    writer.Write(Environment.NewLine);
                    writer.Write("Content-Length: " + contentResponse.Length);
                    writer.Write(Environment.NewLine);
                    writer.Write(Environment.NewLine);
                    writer.Write(contentResponse);
                }
            });
        }

        internal static string GetAuthenticationUrl(string requestUri, Dictionary<string, string> queryParams)
        {
            var queryParamsString =
                string.Join("&", queryParams.Select(pair => pair.Key + "=" + pair.Value).ToArray());

            var result = requestUri + queryParamsString;

            return result;
        }

        private static void OpenBrowser(string requestUri)
        {
            try
            {
                // Shell execution hands the URI to the system's default handler; a Win32Exception
                // is only logged, so the listener keeps waiting until the timeout.
                Process.Start(new ProcessStartInfo(requestUri) { UseShellExecute = true });
            }
            catch (Win32Exception e)
            {
                Logger.Error(e);
            }
        }

        public void Dispose()
        {
            _client?.Dispose();
        }
    }
}
