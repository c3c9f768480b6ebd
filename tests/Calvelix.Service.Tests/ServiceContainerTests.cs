using Autofac;
using Autofac.Extensions.DependencyInjection;
using Calvelix.Messaging;
using Calvelix.Service.Application;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;
using Calvelix.Service.VPN.Wireguard.Managers;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Diagnostics.EventViewer;
using Calvelix.Utilities.Environments;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The service's container as ContainerProvider registers it, with MediatR as CalvelixService adds
/// it; its LiteDB store is a temporary file and the system event log (CIM, Windows) is recorded.
/// </summary>
public sealed class ServiceContainerTests : IDisposable
{
    private readonly TempDatabase _db = new();
    private readonly RecordingEventLog _eventLog = new();
    private readonly IContainer _container;

    public ServiceContainerTests()
    {
        var environment = new EnvironmentNameProvider();
        // Reads the service's configuration files for the current environment, so the values
        // checked below come from them.
        var configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environment, "Calvelix.Service");
        var builder = new ContainerBuilder();
        // MediatR is added first and the service's registrations after it.
        builder.Populate(new ServiceCollection().AddServiceMediatR());
        ContainerProvider.ConfigureContainer(builder, configuration, environment);
        // Registered after ConfigureContainer, so Autofac resolves this temporary database for the
        // name instead of the service's own.
        builder.RegisterInstance(_db.Database).Named<ILiteDatabase>("serviceDatabase");
        builder.RegisterInstance(_eventLog).As<IEventLogProvider>();
        _container = builder.Build();
    }

    public void Dispose()
    {
        _container.Dispose();
        _db.Dispose();
    }

    [Fact]
    public async Task A_logout_deletes_the_stored_OpenVpn_credentials()
    {
        var credentials = _container.Resolve<IServiceCredentialsRepository>();
        await credentials.UpdateServiceCredentials(new ServiceCredentialsData { Username = "user", Password = "secret" });
        // Resolving builds the manager so it is subscribed before the event is published;
        // otherwise nothing would handle it.
        _container.Resolve<ServiceCredentialsRefreshManager>();

        // Null tokens stand for a logout, which must clear the stored credentials.
        await _container.Resolve<IEventAggregator>().PublishAsync(new TokensChanged { AuthToken = null!, RenewToken = null! });

        Assert.Null(await credentials.GetServiceCredentials());
    }

    [Fact]
    public async Task A_missing_WireGuard_adapter_collects_the_configured_number_of_system_log_entries()
    {
        // Resolved only so it is subscribed before the publish.
        _container.Resolve<LatestEventLogCollectionManager>();

        await _container.Resolve<IEventAggregator>().PublishAsync(new VpnConnectionErrorOccured
        {
            ConnectionId = Guid.NewGuid(),
            Protocol = VpnProtocol.WireGuard,
            ErrorCode = VpnErrors.Wireguard.NetworkAdapterNotFound,
            ErrorMessage = "Missing wireguard adapter",
            Location = null!,
            ConnectionReason = default,
            ConnectionChangeIntent = default
        });

        // The expected count is the one set in the service's configuration files. Changing that
        // setting changes this number.
        Assert.Equal(20, await _eventLog.Requested.Task.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    private sealed class RecordingEventLog : IEventLogProvider
    {
        /// <summary>
        /// Collection can finish after PublishAsync returns, so the test awaits this instead.
        /// TrySetResult keeps the first count if called again.
        /// </summary>
        public TaskCompletionSource<int> Requested { get; } = new();

        public EventLogEntry[] GetEventLogs(int count)
        {
            Requested.TrySetResult(count);
            return [];
        }
    }
}
