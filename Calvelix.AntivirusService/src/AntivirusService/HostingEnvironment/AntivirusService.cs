/*
 * Hosts the antivirus web application inside a service lifecycle. Start builds and runs the host,
 * Stop cancels it, and Dispose releases what Start attached. StartInternal stores the Autofac
 * container, and every later lookup goes through TryResolve, which returns null instead of
 * throwing, so Stop, HandleMachineStateChange and the error paths still work when startup failed
 * or has not got that far. One CancellationTokenSource ties them together: Stop cancels it to end
 * app.RunAsync, and HandleMachineStateChange checks it to ignore power events once shutdown has
 * begun.
 */
using Autofac;
using Microsoft.AspNetCore.Builder;
using Autofac.Extensions.DependencyInjection;
using Calvelix.AntivirusService.Configuration;
using Calvelix.AntivirusService.Features.WebcamProtection.Options;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.AntivirusService.HostingEnvironment.System;
using TelleRen.DeviceCommunication.Webcam.Clients;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Security.Validators;
using Calvelix.Utilities.Windows.Analytics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using NLog;

using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.CSharp.RuntimeBinder;

namespace Calvelix.AntivirusService.HostingEnvironment;

public class AntivirusService : IAntivirusService, IDisposable
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly EnvironmentNameProvider _environment;
    private readonly IConfiguration _configuration;

    /// <summary>
    /// Shared between StartInternal, which passes its token to RunAsync, and Stop, which cancels
    /// it; once it is cancelled, machine state changes are ignored.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource = new();

    /// <summary>
    /// Null until StartInternal has built the application; TryResolve treats null as not
    /// resolvable.
    /// </summary>
    private IContainer? _container;

    public AntivirusService(IConfiguration configuration, EnvironmentNameProvider environment)
    {
        _configuration = configuration;
        _environment = environment;
    }
    /// <summary>
    /// Logs every startup exception as fatal and swallows it, so the returned task completes
    /// normally. Binder and cancellation exceptions are only logged; any other exception is also
    /// sent to analytics, which works only if the container was built before the failure.
    /// </summary>
    public async Task Start()
    {
        try
        {
            await StartInternal();
        }
        catch (RuntimeBinderException ex) 
        {
            _logger.Fatal(ex, "Error occured during start up");
        }
        catch (OperationCanceledException ex)
        {
            _logger.Fatal(ex, "Error occured during start up");
        }
        catch (Exception ex)
        {
            _logger.Fatal(ex, "Error occured during start up");

            SendAnalyticsError(ex);
        }
    }

    public void Stop()
    {
        _logger.Info("Stopping antivirus service");

        var webcamProtectionOptions = TryResolve<WebcamProtectionOptions>();

        // Without the options (container not built or resolution failed), or without webcam
        // support, the token is cancelled directly; otherwise the webcam client is stopped first
        // and the finally block still cancels.
        if (webcamProtectionOptions is not null && webcamProtectionOptions.IsWebcamProtectionSupported)
        {
            TryStopWebcamProtection();
        }
        else
        {
            _cancellationTokenSource.Cancel();
        }
    }

    public void HandleMachineStateChange(MachineState machineState)
    {
        _logger.Info($"Machine state changed to {machineState}");

        if (_cancellationTokenSource.IsCancellationRequested)
        {
            _logger.Info("Machine state change will not be handled, reason: cancellation requested");

            return;
        }

        var eventAggregator = TryResolve<IEventAggregator>();

        if (eventAggregator is not null)
        {
            // Publishing is not awaited, so the caller returns at once while handlers run.
            eventAggregator.PublishAsync(new PowerEvent(machineState)).Forget();
        }
    }

    public void Dispose()
    {
        _logger.Info("Disposing antivirus service");

        // Removes the handler from the process-wide AppDomain event, which would otherwise keep
        // this instance referenced.
        UnsubscribeFromEvents();

        _cancellationTokenSource.Dispose();
    }

    private void TryStopWebcamProtection()
    {
        try
        {
            var webcamClient = TryResolve<IWebcamDeviceClient>();

            webcamClient?.Stop();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to stop webcam protection");
        }
        finally
        {
            // Cancelling in finally ends RunAsync even when resolving or stopping the webcam
            // client throws.
            _cancellationTokenSource.Cancel();
        }
    }

    private void UnsubscribeFromEvents()
    {
        AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
    }

    private async Task StartInternal()
    {
        _logger.Info($"Starting Calvelix Antivirus service (version {(global::System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version)})");

        // Attached before anything else, so failures on other threads during startup are also
        // logged and reported.
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

        EnvironmentVariableConfigurator.PatchDiagnosticsPort();

        var app = ServicesConfig.ConfigureServices(
            LoggingConfig.ConfigureLogging(
                HostConfig.ConfigureHost(WebApplication.CreateBuilder(), _configuration)),
            _configuration, _environment).Build();

        _container = (IContainer)app.Services.GetAutofacRoot();

        ValidateDependencies();
        // Analytics are initialized before persistence and web app setup, so SendAnalyticsError
        // can report failures from those later steps.
        InitializeAnalytics();

        LoggingConfig.ConfigureLogging(app);
        await PersistenceConfig.ConfigurePersistence(app, _container);
        WebAppConfig.ConfigureWebApp(app);

        // Runs until Stop cancels the token, so Start's task stays pending for the life of the
        // service.
        await app.RunAsync(_cancellationTokenSource.Token);
    }

    private void ValidateDependencies()
    {
        var dependenciesValidator = _container.Resolve<IDependenciesValidator>();

        // Validation is started but not awaited, so startup continues while it runs.
        dependenciesValidator.ValidateDependencies().Forget();
    }

    private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        var ex = (Exception)e.ExceptionObject;

        _logger.Fatal(ex, "Unhandled exception of type '" + ex.GetType().Name + "'");

        SendAnalyticsError(ex);
    }

    private void InitializeAnalytics()
    {
        var analyticsInitializer = TryResolve<IAnalyticsInitializer>();

        analyticsInitializer?.Initialize();
    }

    private void SendAnalyticsError(Exception exception)
    {
        var analyticsLogger = TryResolve<IAnalyticsLogger>();

        analyticsLogger?.Error(exception);
    }

    /// <summary>
    /// Returns null and logs a warning when the container is not yet set, the service is not
    /// registered, or resolution throws; callers must null-check the result.
    /// </summary>
    private T? TryResolve<T>() where T : class
    {
        T? resolved;

        try
        {
            if (_container?.TryResolve(out resolved) is true)
            {
                return resolved;
            }

            _logger.Warn($"Could not resolve {typeof(T).Name} service");

            return default;
        }
        catch (Exception ex)
        {
            _logger.Warn(ex, $"Could not resolve {typeof(T).Name} service");

            return default;
        }
    }
}
