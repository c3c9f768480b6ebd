using Autofac;
using Autofac.Extensions.DependencyInjection;
using Calvelix.AntivirusService.Configuration;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Managers;
using Calvelix.AntivirusService.Features.Subscription.ProcessManagers;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Hubs;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.Communication.Internal.Server.NamedPipes.Options;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using TelleRen.Core.Contracts.Common;
using TelleRen.Core.Contracts.Setup;
using UpdateFailureReason = TelleRen.Core.Contracts.Update.Models.UpdateFailureReason;
using TelleRen.Core.EndPointProtection;
using TelleRen.Persistence.Contracts.Common;
using TelleRen.Persistence.Contracts.Options;
using Xunit;

namespace Calvelix.AntivirusService.Tests;

/// <summary>
/// What the service's own start code registers and hands on: the webcam hub, the managers the start
/// creates, the engine details on a fresh database and the installer's arguments.
/// </summary>
[Collection(ServiceCollection.Name)]
public class ServiceContainerTests
{
    private readonly ServiceHost _host;

    public ServiceContainerTests(ServiceHost host)
    {
        _host = host;
    }

    [Fact]
    public void The_started_service_builds_the_webcam_hub_and_the_engine_and_subscription_managers()
    {
        Assert.NotNull(_host.Container.Resolve<WebcamProtectionHub>());
        Assert.NotNull(_host.Container.Resolve<ConnectionAnalyticsManager>());
        Assert.NotNull(_host.Container.Resolve<SubscriptionExpirationWscUpdater>());
    }

    [Fact]
    public async Task On_a_new_database_a_successful_update_stores_the_engine_versions()
    {
        // A database of its own, so the update writes into empty engine details.
        await using var service = await FreshService.Build();
        var repository = service.Container.Resolve<IEppEngineVersionDetailsRepository>();

        await service.Container.Resolve<EngineDetailsManager>().HandleAsync(new UpdateCompleted
        {
            Result = UpdaterResult.Success,
            FailureReason = UpdateFailureReason.None,
            UpdateBySystem = true,
            FinishedAt = DateTime.UtcNow
        }, CancellationToken.None);

        var details = await repository.GetEppEngineVersionDetails();
        var engine = service.Container.Resolve<IProductInformationProvider>();
        // Versions are compared as strings with what the product information provider reports.
        Assert.Equal((await engine.GetEngineVersion()).ToString(), details.EngineVersion);
        Assert.Equal((await engine.GetEppVersion()).ToString(), details.EppVersion);
        Assert.NotNull(details.LastReportTime);
    }

    [Fact]
    public async Task The_engine_installer_gets_the_customer_access_control_app_of_the_service_directory()
    {
        // The installer's signature check is a Windows call: the service's debug validator stands in.
        await using var service = await FreshService.Build(c => c.RegisterType<EmptyCertificateValidator>()
            .Named<IDalrotiaCertificateValidator>("dalrotiaCertificateValidator"));
        var installer = Path.Combine(service.Root, "installer.sh");
        // The script writes each argument on its own line into installer.sh.args, which the test
        // reads back.
        File.WriteAllText(installer, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.args\"\n");
        // The execute bit lets the installer run the script; SetUnixFileMode is not available on
        // Windows.
        File.SetUnixFileMode(installer, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

        var result = await service.Container.Resolve<IAntivirusInstaller>().Install(installer, Path.Combine(service.Root, "licence.key"));

        Assert.Equal(InstallationResult.Success, result);
        var serviceDirectory = service.Container.Resolve<ServiceOptions>().ServiceDirectory;
        // The CACAPP path is in the service directory, not in this instance's temporary root.
        Assert.Contains("CACAPP=" + Path.Combine(serviceDirectory, "TelleRen.Epp.CustomerAccessControl.exe"),
            File.ReadAllLines(installer + ".args"));
    }

    /// <summary>
    /// The service built as ServiceHost builds it, on its own new database, without the hosted start.
    /// </summary>
    private sealed class FreshService : IAsyncDisposable
    {
        private WebApplication _app = null!;

        /// <summary>
        /// A new temporary directory for each instance, deleted on dispose.
        /// </summary>
        public string Root { get; } = Directory.CreateTempSubdirectory("antivirusservice-").FullName;

        public IContainer Container { get; private set; } = null!;

        public static async Task<FreshService> Build(Action<ContainerBuilder>? register = null)
        {
            var service = new FreshService();
            var environment = new EnvironmentNameProvider();
            var configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environment, "Calvelix.AntivirusService");
            var builder = WebApplication.CreateBuilder();
            builder.ConfigureHost(configuration);
            // Points the database, service data and pipe name at this instance, so it shares
            // nothing with the fixture's service.
            builder.Host.ConfigureContainer<ContainerBuilder>((_, c) =>
            {
                var database = Path.Combine(service.Root, "antivirus.db");
                c.RegisterInstance(new PersistenceOptions(database));
                // The decorator keeps the other ServiceOptions values and replaces only the paths,
                // marking the database as not there at start.
                c.RegisterDecorator<ServiceOptions>((_, _, options) =>
                    options with { PathToDb = database, DbExistedOnStartUp = false, ServiceDataDirectory = service.Root });
                // A unique pipe name per instance, so this service and the fixture's can run side
                // by side.
                c.RegisterInstance(new NamedPipeAuthenticationOptions("av-tests-" + Guid.NewGuid().ToString("N")));
                register?.Invoke(c);
            });
            builder.ConfigureServices(configuration, environment);
            service._app = builder.Build();
            service.Container = (IContainer)service._app.Services.GetAutofacRoot();
            // Set after the build and before persistence is configured.
            service.Container.Resolve<EppInstallerOptions>().AppDataDirectoryPath = Path.Combine(service.Root, "engine");
            // Persistence is configured here because the hosted start never runs.
            await PersistenceConfig.ConfigurePersistence(service._app, service.Container);
            return service;
        }

        public async ValueTask DisposeAsync()
        {
            await _app.DisposeAsync();
            // Pooled SQLite connections can keep the database file open, so they are cleared
            // before the directory is deleted.
            SqliteConnection.ClearAllPools();
            Directory.Delete(Root, recursive: true);
        }
    }
}
