/*
 * Maintains one SignalR hub connection that authenticates over a named pipe before it starts.
 * Connect runs the pipe handshake, stores the encrypted token and public key in the header
 * dictionary the transport was built with, and hands the encrypter to the message protocol. Only
 * then does it start the hub connection. A 401 seen while reconnecting reruns the handshake in
 * recovery mode to replace headers and encryption. SignalR lifecycle events are forwarded through
 * ConnectionChanged, and each stage is recorded in ServiceConnectionState.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.Connections;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Encryption;
using EventArguments;
using HubProxies;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using NamedPipes.Authentication;
using NamedPipes.Authentication.Exceptions;
using NamedPipes.Providers;
using Options;
using Calvelix.Utilities.ServiceState;
using Calvelix.Utilities.Security.InterprocessSecurity;
using Extensions;
using Exceptions;

public class ServiceHubConnection : IServiceHubConnection
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly ConnectionOptions            _options;
    private readonly IAuthOptionsProvider         _authOptionsProvider;
    private readonly IClientConnectionAuthenticator _clientConnectionAuthenticator;

    /// <summary>
    /// Handed to the message protocol at build time, and given its encrypter after each successful
    /// handshake.
    /// </summary>
    private readonly ProtocolEncryptionProvider _protocolEncryptionProvider;
    private readonly HubConnection              _connection;
    /// <summary>
    /// Passed to the transport options by reference in BuilderConnection, so entries that
    /// AuthenticateConnection writes later are seen there without rebuilding the connection.
    /// </summary>
    private readonly Dictionary<string, string> _headers;

    private ServiceConnectionState _serviceConnectionState;

    public ServiceHubConnection(
        ConnectionOptions              options,
        IAuthOptionsProvider           authOptionsProvider,
        IClientConnectionAuthenticator clientConnectionAuthenticator
    )
    {
        _options                    = options;
        _authOptionsProvider        = authOptionsProvider;
        _clientConnectionAuthenticator = clientConnectionAuthenticator;

        _protocolEncryptionProvider = new ProtocolEncryptionProvider();
        _headers                    = new Dictionary<string, string>();

        _connection              = BuilderConnection(options);
        _connection.Closed      += OnConnectionClosed;
        _connection.Reconnecting += OnConnectionReconnecting;
        _connection.Reconnected  += OnConnectionReconnected;
    }

    public event Action<ConnectionChangedArgs>? ConnectionChanged;

    public bool IsConnected    => _connection.State == HubConnectionState.Connected;
    public bool IsDisconnected => _connection.State == HubConnectionState.Disconnected;

    public ServiceConnectionState ServiceConnectionState
    {
        get => _serviceConnectionState;
        // Every change is logged, including changes that arrive through the handshake's progress
        // callback.
        private set
        {
            _serviceConnectionState = value;
            _logger.Info($"ServiceConnectionState to {_options.ConnectionUrl} changed to {value}");
        }
    }

    public IHubProxy GetHubProxy(string hubName)
    {
        return new HubProxy(hubName, _connection);
    }

    public async Task Connect(bool isRecovery = false)
    {
        try
        {
            _logger.Info("Starting connection to " + _options.ConnectionUrl);
            ServiceConnectionState = ServiceConnectionState.Opening;

            // Authentication must finish first, because the headers and protocol encryption it
            // sets up are what the started connection uses.
            await Authenticate(isRecovery);

            ServiceConnectionState = ServiceConnectionState.Connecting;
            await _connection.StartAsync();
            ServiceConnectionState = ServiceConnectionState.Connected;
            // This runs inside the try, so RaiseConnectionChanged has to catch subscriber errors;
            // otherwise a throwing handler would mark a connection that did start as Failed.
            OnConnectionConnected();

            _logger.Info("Finished connecting to " + _options.ConnectionUrl);
        }
        catch (AuthenticationException authException)
        {
            // Handshake failures are marked AuthFailed and any other error Failed. Both reach the
            // caller as a ConnectionException with the original as the inner exception.
            _logger.Error(authException, _options.ConnectionUrl);
            ServiceConnectionState = ServiceConnectionState.AuthFailed;
            throw new ConnectionException(
                    "Connection start failed, reason: failed to authenticate",
                    authException
                );
        }
        catch (Exception exception)
        {
            _logger.Error(exception, _options.ConnectionUrl);
            ServiceConnectionState = ServiceConnectionState.Failed;
            throw new ConnectionException("Connection start failed, reason: failed to authenticate", exception);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_connection != null)
            await _connection.DisposeAsync();
    }

    private Task OnConnectionClosed(Exception? exception)
    {
        _logger.Info("Connection to " + _options.ConnectionUrl + " closed");
        RaiseConnectionChanged(false);
        return Task.CompletedTask;
    }

    private async Task OnConnectionReconnecting(Exception? exception)
    {
        RaiseConnectionChanged(false);

        if (exception == null)
            return;

        _logger.Error(exception, "Error occured on connection " + _options.ConnectionUrl);

        // Only an HTTP 401 reported by the transport starts a fresh handshake; other errors are
        // only logged.
        if ((exception.InnerException is WebException wex
                && wex.Response is HttpWebResponse response
                && response.StatusCode is HttpStatusCode.Unauthorized)
            || (exception as HttpRequestException ?? exception.InnerException as HttpRequestException)?.StatusCode
                is HttpStatusCode.Unauthorized)
        {
            // The 401 may arrive as a WebException response inside InnerException, or as an
            // HttpRequestException that is either the exception itself or its inner one.
            _logger.Info("Trying to authenticate after connection error");
            // TryAuthenticate runs in recovery mode and only logs a failure, so the event handler
            // does not fault.
            await TryAuthenticate();
        }
    }

    private Task OnConnectionReconnected(string? arg)
    {
        _logger.Info("Connection " + _options.ConnectionUrl + " reconnected");
        RaiseConnectionChanged(true);
        return Task.CompletedTask;
    }

    private void OnConnectionConnected()
    {
        _logger.Info("Connection " + _options.ConnectionUrl + " connected");
        RaiseConnectionChanged(IsConnected);
    }

    private void RaiseConnectionChanged(bool isConnected)
    {
        // Subscriber errors are logged here rather than passed back into SignalR's event callbacks
        // or into Connect.
        try
        {
            ConnectionChanged?.Invoke(new ConnectionChangedArgs(isConnected));
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Error occured on ConnectionChanged event");
        }
    }

    private async Task TryAuthenticate()
    {
        try
        {
            await Authenticate(isRecovery: true);
        }
        catch (Exception exception)
        {
            _logger.Error(exception, _options.ConnectionUrl);
        }
    }

    private async Task Authenticate(bool isRecovery = false)
    {
        // Options are fetched on every attempt, so the provider decides the pipe and timeouts each
        // time.
        var options = await _authOptionsProvider.GetOptions();

        // Progress<T> posts each report to the synchronization context captured here, or to the
        // thread pool when there is none, rather than running it inline during the handshake.
        var progress = new Progress<ServiceConnectionState>(state =>
            {
                ServiceConnectionState = state;
            }
        );

        var (encrypter, token) = await _clientConnectionAuthenticator.AuthenticateAsync(options, progress, isRecovery);

        AuthenticateConnection(encrypter, token);

        ServiceConnectionState = ServiceConnectionState.SettingUpAuth;

        _protocolEncryptionProvider.SetEncryption(encrypter);

        ServiceConnectionState = ServiceConnectionState.AuthComplete;
    }

    private void AuthenticateConnection(IConnectionEncrypter connectionEncrypter, string token)
    {
        // The token is encrypted again with the handshake's encrypter and sent next to the
        // client's public key. These header keys match the values of AuthConstants.TokenHeader and
        // AuthConstants.PublicKeyHeader.
        string encrypted = connectionEncrypter.EncryptBase64String(token);
        _headers["connection-token"]     = encrypted;
        _headers["connection-publickey"] = connectionEncrypter.PublicKeyString;
    }

    private HubConnection BuilderConnection(ConnectionOptions options)
    {
        // Building happens once, in the constructor. The JSON protocol receives the encryption
        // provider, which only gets its encrypter after Authenticate.
        return new HubConnectionBuilder()
           .WithUrl(options.ConnectionUrl, o => { o.Headers = _headers; })
           .AddEncryptionJsonProtocol(_protocolEncryptionProvider)
           .Build();
    }
}
