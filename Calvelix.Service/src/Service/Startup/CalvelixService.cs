/*
 * Runs the service as an ASP.NET Core web application whose dependencies come from an Autofac
 * container. Start builds the host, logging and services, builds the app, keeps its Autofac root
 * in _container, then validates dependencies, maps the hub, runs migrations and initializes
 * analytics. It then waits in RunAsync until the shared cancellation token is cancelled. Stop
 * resolves from _container, so it needs Start to have built the app; it cleans up the web content
 * blocker, publishes the stop event, flushes analytics and finally cancels that token. Start logs
 * startup failures and does not rethrow them.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using FluentResults;
using MediatR;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using NLog;
using NLog.Web;
using Calvelix.Communication.Internal.Server.SignalR.Extensions;
using Calvelix.Communication.Internal.Server.SignalR.Options;
using Calvelix.Logging;
using Calvelix.Messaging;
using Calvelix.Service.Application;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Filters;
using Calvelix.Service.Hubs;
using Calvelix.Service.LoggingOpenVpn;
using Calvelix.Service.Middlewares;
using Calvelix.ServiceContracts;
using Calvelix.Utilities;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Security.Validators;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Migrations;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ILogger = NLog.ILogger;

namespace Calvelix.Service.Startup
{
    public class CalvelixService : IDisposable
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly EnvironmentNameProvider _environment;
        private readonly IConfiguration _config;
        /// <summary>
        /// Its token is passed to app.RunAsync, so cancelling it in Stop ends the host run and lets
        /// Start return.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new();
        /// <summary>
        /// Null until StartInternal builds the app. Stop, ValidateDependencies, RunMigrations and
        /// InitializeAnalytics use it without a null check, so they rely on that order; only
        /// TryResolve allows it to be null.
        /// </summary>
        private IContainer? _container;

        public CalvelixService(EnvironmentNameProvider environment)
        {
            _environment = environment;
            // Built once here and read later by ConfigureHost for container registration and by
            // ConfigureServices for the SignalR options.
            _config = AppConfigurationBuilder.BuildByConfigurationFiles(environment);
        }

        public void Dispose()
        {
            _logger.Info("Disposing calvelix service");
            UnsubscribeFromEvents();
            // Dispose does not cancel the token source; Stop does. Calling Stop after Dispose
            // would make Cancel throw ObjectDisposedException.
            _cancellationTokenSource.Dispose();
        }

        public async Task Start()
        {
            try
            {
                // Completes only after the host stops, or throws if a startup step fails.
                await StartInternal();
            }
            catch (Exception ex) when (ex is RuntimeBinderException or OperationCanceledException)
            {
                // Runtime binder and cancellation exceptions are only logged. All other exceptions
                // are also reported through SendAnalyticsError, which copes with _container not
                // yet being set.
                _logger.Fatal(ex, "Error occured during start up");
            }
            catch (Exception ex)
            {
                _logger.Fatal(ex, "Error occured during start up");
                SendAnalyticsError(ex);
            }
        }

        public async Task Stop()
        {
            var mediator = _container.Resolve<IMediator>();
            _logger.Info("Cleaning up web content blocker on CalvelixService stop");
            // The blocker is cleaned up first and the stop event is published second. Analytics is
            // flushed after both, so anything they log is included. Cancelling comes last, because
            // it ends the running host.
            await mediator.Send(new StopWebContentBlockerCommand());

            var eventsManager = _container.Resolve<IEventAggregator>();
            await eventsManager.PublishAsync(new VpnServiceStopped());

            var analyticsLogger = _container.Resolve<IAnalyticsLogger>();
            await analyticsLogger.Flush();

            _cancellationTokenSource.Cancel();
            _logger.Info("Service stopped");
        }

        private void UnsubscribeFromEvents()
        {
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
        }

        private async Task StartInternal()
        {
            var assembly = System.Reflection.Assembly.GetEntryAssembly();
            var version = assembly?.GetName().Version;

            _logger.Info($"Starting Calvelix Service (version {version})");
            // Subscribed before the host is configured, so crashes during configuration and
            // migrations are logged too. Dispose removes the handler.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            LogProvider.SetCurrentLogProvider(new NLogOpenVpnLogProvider());

            Environment.SetEnvironmentVariable("IV_UI_VER", $"Calvelix_Windows_{version}");
            EnvironmentVariableConfigurator.PatchDiagnosticsPort();

            var builder = WebApplication.CreateBuilder();
            ConfigureHost(builder);
            ConfigureLogging(builder);
            ConfigureServices(builder);

            var app = builder.Build();
            _container = (IContainer)app.Services.GetAutofacRoot();
            // The validation result is discarded with Forget, so startup continues without waiting
            // for it and is not stopped by a failed check.
            ValidateDependencies();
            Configure(app);

            // Awaited before analytics starts and before the server listens. If it throws, the
            // error reaches Start's catch and the host never runs.
            await RunMigrations();
            InitializeAnalytics();

            await app.RunAsync(_cancellationTokenSource.Token);
        }

        private void ValidateDependencies()
        {
            var validator = _container.Resolve<IDependenciesValidator>();
            validator.ValidateDependencies().Forget();
        }

        private void ConfigureHost(WebApplicationBuilder builder)
        {
            builder.Host.UseServiceProviderFactory(new AutofacServiceProviderFactory())
                .ConfigureContainer<ContainerBuilder>(builder =>
                {
                    // The lambda parameter shadows the outer builder and is the Autofac
                    // ContainerBuilder, filled using the configuration and environment from the
                    // constructor.
                    ContainerProvider.ConfigureContainer(builder, _config, _environment);
                });
        }

        private static void ConfigureLogging(WebApplicationBuilder builder)
        {
            // With the default providers removed, framework log output goes only to NLog, at
            // Information level and above.
            builder.Logging.ClearProviders();
            builder.Logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Information);
            builder.Host.UseNLog();
        }

        private void ConfigureServices(WebApplicationBuilder builder)
        {
            var connectionOptions = _config.GetSection("SignalRConnectionOptions").Get<ConnectionOptions>();

            builder.Services.AddHostedService<CalvelixServiceStartup>();

            builder.Services
                .AddSignalR(options =>
                {
                    options.ClientTimeoutInterval = connectionOptions.ClientConnectionTimeout;
                    // Detailed hub errors are sent to clients only in non-release environments.
                    options.EnableDetailedErrors = !_environment.IsRelease;
                    // Each client may have at most three hub method invocations running at the
                    // same time.
                    options.MaximumParallelInvocationsPerClient = 3;
                    // Hub filters run in the order they are added, so authentication wraps the
                    // native exception handler.
                    options.AddFilter<AuthenticationFilter>();
                    options.AddFilter<NativeExceptionHandlerFilter>();
                })
                .AddDecryptionJsonProtocol();

            builder.Services.AddMediatR(cfg =>
            {
                cfg.RegisterServicesFromAssembly(typeof(CalvelixService).Assembly);
            });

            builder.Services.AddHubs(r =>
            {
                // Every hub is keyed by its class name except DedicatedIpStorageHub, which is
                // keyed as "DedicatedIpSensitiveStorageHub". Clients that use that key depend on
                // this mapping.
                r.RegisterHub<Features.Bypasser.Hubs.AppSplitTunnelHub>(nameof(Features.Bypasser.Hubs.AppSplitTunnelHub))
                .RegisterHub<Features.Bypasser.Hubs.IpSplitTunnelHub>(nameof(Features.Bypasser.Hubs.IpSplitTunnelHub))
                .AddHub<Features.Bypasser.Hubs.BypasserSetupHub>(nameof(Features.Bypasser.Hubs.BypasserSetupHub))
                .AddHub<Features.FeaturesAvailability.Hubs.FeatureHub>(nameof(Features.FeaturesAvailability.Hubs.FeatureHub))
                .RegisterHub<Features.KillSwitch.Hubs.KillSwitchHub>(nameof(Features.KillSwitch.Hubs.KillSwitchHub))
                .AddHub<Features.Authentication.Hubs.AuthenticationHub>(nameof(Features.Authentication.Hubs.AuthenticationHub))
                .AddHub<Application.DeviceInfo.Hubs.DeviceInfoHub>(nameof(Application.DeviceInfo.Hubs.DeviceInfoHub))
                .AddHub<Features.Authentication.Hubs.ExternalAuthenticationHub>(nameof(Features.Authentication.Hubs.ExternalAuthenticationHub))
                .AddHub<Features.RestrictedMode.Hubs.RestrictedModeHub>(nameof(Features.RestrictedMode.Hubs.RestrictedModeHub))
                .AddHub<Features.VpnConnection.Hubs.VpnConnectionHub>(nameof(Features.VpnConnection.Hubs.VpnConnectionHub))
                .AddHub<Features.DedicatedIp.Hubs.DedicatedIpStorageHub>("DedicatedIpSensitiveStorageHub")
                .AddHub<Features.VpnConnection.Hubs.VpnConnectionStatisticsHub>(nameof(Features.VpnConnection.Hubs.VpnConnectionStatisticsHub))
                .AddHub<Features.WebContentBlocker.Hubs.WebContentBlockerHub>(nameof(Features.WebContentBlocker.Hubs.WebContentBlockerHub))
                .AddHub<Features.CleanWeb.Hubs.CleanWebSettingsHub>(nameof(Features.CleanWeb.Hubs.CleanWebSettingsHub))
                .AddHub<Features.WebContentBlocker.Hubs.TwoFactorAuthenticationHub>(nameof(Features.WebContentBlocker.Hubs.TwoFactorAuthenticationHub))
                .AddHub<Common.PowerProfile.Hubs.PowerStateHub>(nameof(Common.PowerProfile.Hubs.PowerStateHub))
                .AddHub<Features.Diagnostics.Hubs.DiagnosticsHub>(nameof(Features.Diagnostics.Hubs.DiagnosticsHub));
            });
        }

        private static void Configure(WebApplication app)
        {
            // Removes any URLs taken from configuration, so the server listens only on loopback
            // port 34616.
            app.Urls.Clear();
            app.Urls.Add("http://localhost:34616");

            app.UseRouting();
            // Placed after routing and before the hub mapping, so every request to the hub
            // endpoint goes through this middleware.
            app.UseMiddleware<ClientProcessAuthenticationMiddleware>();

            app.MapHub<MainHub>("/calvelixapplication");
        }

        private async Task RunMigrations()
        {
            _logger.Info("Running Migrations");
            await _container.Resolve<IDbMigrator>().Run();
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // The log message names the runtime type of the thrown object.
            _logger.Fatal(args.ExceptionObject as Exception, $"UnhandledException of type '{args.ExceptionObject.GetType().Name}'");
            SendAnalyticsError((Exception)args.ExceptionObject);
        }

        private void InitializeAnalytics()
        {
            _logger.Info("Initializing analytics");
            // Analytics is optional: if no initializer is registered, this step is skipped without
            // a warning.
            if (_container.TryResolve<IAnalyticsInitializer>(out var analytics))
            {
                analytics.Initialize();
            }
        }

        private void SendAnalyticsError(Exception ex)
        {
            // Uses the guarded TryResolve, so reporting works before the container exists; without
            // a logger the error is simply not sent.
            var logger = TryResolve<IAnalyticsLogger>();
            logger?.Error(ex);
        }

        /// <summary>
        /// Returns null, with a warning, when the container is null, the service is not registered,
        /// or resolving throws, so callers never see a resolution exception.
        /// </summary>
        private T? TryResolve<T>() where T : class
        {
            try
            {
                // A null container makes the conditional call null, and comparing with true turns
                // that into false.
                if (_container?.TryResolve<T>(out var service) == true)
                {
                    return service;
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
}
