using System;
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.EndPointProtection.Connection;
using TelleRen.Core.EndPointProtection.Exceptions;
using TelleRen.Core.EndPointProtection.Service;
using TelleRen.Core.EngineConnection.Options;

namespace TelleRen.Core.EngineConnection;

/// <summary>
/// Brings the engine connection up: starts the engine's service when it is installed and stopped,
/// then tries to connect every retry interval until the connection timeout has passed.
/// </summary>
public class EppEngineConnector : IAntivirusEngineConnector
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IEppConnection _connection;
    private readonly IEppServiceDetector _serviceDetector;
    private readonly EppConnectorOptions _options;
    private readonly object _lock = new object();
    private bool _isConnecting;

    public EppEngineConnector(IEppConnection connection, IEppServiceDetector serviceDetector, EppConnectorOptions options)
    {
        _connection = connection;
        _serviceDetector = serviceDetector;
        _options = options;

        _connection.Connected += (_, _) => Connected?.Invoke(this, EventArgs.Empty);
        _connection.Disconnected += (_, _) => Disconnected?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler Connected;
    public event EventHandler ConnectionFailed;
    public event EventHandler Disconnected;

    public bool ShouldBeAbleToConnect() => _serviceDetector.ServiceExists();

    public bool IsConnected() => _connection.IsConnected();

    public bool IsConnecting() => _isConnecting;

    /// <summary>
    /// Does nothing while connected or while another call is connecting.
    /// </summary>
    public async Task Reconnect()
    {
        lock (_lock)
        {
            if (_isConnecting || IsConnected())
            {
                return;
            }

            _isConnecting = true;
        }

        try
        {
            await StartServiceIfStopped();
            await Connect();
        }
        finally
        {
            _isConnecting = false;
        }
    }

    private async Task Connect()
    {
        var stopwatch = Stopwatch.StartNew();
        while (true)
        {
            try
            {
                await Task.Run(() => _connection.EnsureConnected());
                _logger.Info("Connected to the endpoint protection engine");
                return;
            }
            catch (EppConnectionException exception)
            {
                if (stopwatch.Elapsed + _options.RetryInterval > _options.ConnectionTimeout)
                {
                    _logger.Error(exception, "Could not connect to the endpoint protection engine");
                    ConnectionFailed?.Invoke(this, EventArgs.Empty);
                    return;
                }

                await Task.Delay(_options.RetryInterval);
            }
        }
    }

    /// <summary>
    /// The engine may be reachable without its Windows service (a service that cannot be looked up
    /// here, for one), so a failure here is logged and connecting goes on.
    /// </summary>
    private async Task StartServiceIfStopped()
    {
        try
        {
            using var service = _serviceDetector.GetMainService();
            if (service is null)
            {
                _logger.Warn("The endpoint protection service is not installed");
                return;
            }

            if (!service.IsRunning)
            {
                service.TryStart();
                await service.WaitUntilRunning(_options.ServiceStartTimeout);
            }
        }
        catch (Exception exception)
        {
            _logger.Warn(exception, "Could not check or start the endpoint protection service");
        }
    }
}
