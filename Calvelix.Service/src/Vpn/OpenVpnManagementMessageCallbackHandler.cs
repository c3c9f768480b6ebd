using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn
{
    internal class OpenVpnManagementMessageCallbackHandlerOptions
    {
        /// <summary>
        /// How long OpenVPN may take to open its management port after the process starts.
        /// </summary>
        public TimeSpan ManagementConnectTimeout { get; set; } = TimeSpan.FromSeconds(10);
    }

    internal class OpenVpnManagementMessageCallbackHandlerFactory
    {
        readonly IOpenVpnManagementClientFactory m_clientFactory;
        readonly OpenVpnManagementMessageCallbackHandlerOptions m_options;

        public OpenVpnManagementMessageCallbackHandlerFactory(IOpenVpnManagementClientFactory clientFactory, OpenVpnManagementMessageCallbackHandlerOptions options)
        {
            VerifyArgs.NotNull(clientFactory, nameof(clientFactory));
            VerifyArgs.NotNull(options, nameof(options));
            m_clientFactory = clientFactory;
            m_options = options;
        }

        public async Task<OpenVpnManagementMessageCallbackHandler> CreateAsync(OpenVpnConnection connection, string host, int port, int processId)
        {
            // No cancellation is passed, so only the timeout or OpenVPN exiting ends the retries.
            var channel = await m_clientFactory.ConnectAsync(host, port, processId, m_options.ManagementConnectTimeout, CancellationToken.None).ConfigureAwait(false);
            return new OpenVpnManagementMessageCallbackHandler(channel, connection);
        }
    }

    /// <summary>
    /// Answers OpenVPN's real-time management messages: releases the hold, hands over the
    /// credentials, and turns STATE, LOG, PASSWORD and FATAL lines into states and errors.
    /// </summary>
    internal sealed class OpenVpnManagementMessageCallbackHandler : IDisposable
    {
        // Log text that OpenVPN writes for each failure kind; the first match wins.
        static readonly (string Text, OpenVpnErrorType Type)[] ErrorTexts =
        {
            ("AUTH_FAILED", OpenVpnErrorType.AuthFailed),
            ("TLS key negotiation failed to occur within", OpenVpnErrorType.TlsHandshakeTimeout),
            ("TLS handshake failed", OpenVpnErrorType.TlsHandshakeFailed),
            ("Authenticate/Decrypt packet error", OpenVpnErrorType.SessionKeysMatchingFailed),
            ("Inactivity timeout", OpenVpnErrorType.NoResponseFromServer),
            ("server poll timeout", OpenVpnErrorType.NoResponseFromServer),
            ("Cannot open TUN/TAP", OpenVpnErrorType.TunnelConfigurationFailed),
            ("TAP-Windows adapters", OpenVpnErrorType.TunnelConfigurationFailed)
        };

        readonly OpenVpnManagementChannel m_channel;
        readonly OpenVpnConnection m_connection;

        public OpenVpnManagementMessageCallbackHandler(OpenVpnManagementChannel channel, OpenVpnConnection connection)
        {
            m_channel = channel;
            m_connection = connection;
        }

        public event Action<OpenVpnState> StateChanged;

        public event Action<OpenVpnError> ErrorOccured;

        /// <summary>
        /// Turns on state and log notifications, then lets OpenVPN (started with --management-hold)
        /// go on.
        /// </summary>
        public async Task StartAsync()
        {
            // Notifications are turned on before the hold is released, so state and log lines from
            // the start of the connection are not missed.
            await m_channel.SendAsync("state on").ConfigureAwait(false);
            await m_channel.SendAsync("log on").ConfigureAwait(false);
            await m_channel.SendAsync("hold release").ConfigureAwait(false);
        }

        public Task SendAsync(string command) => m_channel.SendAsync(command);

        /// <summary>
        /// Reads until OpenVPN closes the channel or the token is cancelled.
        /// </summary>
        public async Task RunAsync(CancellationToken token)
        {
            string line;
            while ((line = await m_channel.ReadLineAsync(token).ConfigureAwait(false)) != null)
            {
                await HandleAsync(line).ConfigureAwait(false);
            }
        }

        internal async Task HandleAsync(string line)
        {
            if (line.StartsWith(">HOLD:", StringComparison.Ordinal))
            {
                // Any later hold is released too; otherwise OpenVPN would stay waiting.
                await m_channel.SendAsync("hold release").ConfigureAwait(false);
            }
            else if (line.StartsWith(">PASSWORD:Need 'Auth'", StringComparison.Ordinal))
            {
                // Quoted so spaces, quotes and backslashes arrive intact. Quote escapes
                // backslashes first, so those it adds for quotes are not doubled; for example,
                // a"b\ becomes "a\"b\\".
                await m_channel.SendAsync("username \"Auth\" " + Quote(m_connection.UserName)).ConfigureAwait(false);
                await m_channel.SendAsync("password \"Auth\" " + Quote(m_connection.Password)).ConfigureAwait(false);
            }
            else if (line.StartsWith(">PASSWORD:Verification Failed", StringComparison.Ordinal))
            {
                // The error text is everything after ">PASSWORD:".
                ErrorOccured?.Invoke(new OpenVpnError(OpenVpnErrorType.AuthFailed, line.Substring(">PASSWORD:".Length)));
            }
            else if (line.StartsWith(">STATE:", StringComparison.Ordinal))
            {
                // >STATE:time,NAME,detail,local ip,remote ip,...
                var fields = line.Substring(">STATE:".Length).Split(',');
                // fields[1] is the state name. Lines with fewer fields or unknown names are
                // ignored, and the status stays as it was.
                if (fields.Length > 1 && TryMapState(fields[1], out var state))
                {
                    StateChanged?.Invoke(state);
                }
            }
            else if (line.StartsWith(">FATAL:", StringComparison.Ordinal))
            {
                var message = line.Substring(">FATAL:".Length);
                // Falls back to Abort when no entry in ErrorTexts matches.
                ErrorOccured?.Invoke(new OpenVpnError(FindErrorType(message) ?? OpenVpnErrorType.Abort, message));
            }
            else if (line.StartsWith(">LOG:", StringComparison.Ordinal))
            {
                // >LOG:time,flags,message
                var fields = line.Substring(">LOG:".Length).Split(',', 3);
                // Splitting into at most 3 parts keeps commas inside the message; "1,E,a,b" yields
                // "a,b". With no comma, the whole text is the message.
                var message = fields[fields.Length - 1];
                var type = FindErrorType(message);
                // AuthFailed is raised from PASSWORD and FATAL lines only, never from LOG lines.
                if (type != null && type != OpenVpnErrorType.AuthFailed)
                {
                    ErrorOccured?.Invoke(new OpenVpnError(type.Value, message));
                }
            }
        }

        internal static bool TryMapState(string name, out OpenVpnState state)
        {
            // Names are matched case-sensitively. Any name not listed returns false.
            switch (name)
            {
                case "CONNECTING":
                case "RESOLVE":
                case "TCP_CONNECT":
                case "RECONNECTING":
                    state = OpenVpnState.StartingConnection;
                    return true;
                case "WAIT":
                case "AUTH":
                case "AUTH_PENDING":
                    state = OpenVpnState.Authenticating;
                    return true;
                case "GET_CONFIG":
                    state = OpenVpnState.CreatingTunnel;
                    return true;
                case "ASSIGN_IP":
                    state = OpenVpnState.ConfiguringTunnel;
                    return true;
                case "ADD_ROUTES":
                    state = OpenVpnState.TestingConnection;
                    return true;
                case "CONNECTED":
                    state = OpenVpnState.Connected;
                    return true;
                case "EXITING":
                    state = OpenVpnState.Disconnecting;
                    return true;
                default:
                    state = default;
                    return false;
            }
        }

        static OpenVpnErrorType? FindErrorType(string message)
        {
            // ErrorTexts is checked in order with a case-insensitive substring test, so when
            // several texts match, the earlier entry wins.
            foreach (var (text, type) in ErrorTexts)
            {
                if (message.Contains(text, StringComparison.OrdinalIgnoreCase))
                {
                    return type;
                }
            }

            return null;
        }

        static string Quote(string value) => "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        /// <summary>
        /// The handler owns the channel; disposing it ends both reading and sending.
        /// </summary>
        public void Dispose() => m_channel.Dispose();
    }
}
