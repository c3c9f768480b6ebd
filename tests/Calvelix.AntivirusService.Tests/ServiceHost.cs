using Autofac;
using Autofac.Extensions.DependencyInjection;
using Calvelix.AntivirusService.Configuration;
using Calvelix.AntivirusService.HostingEnvironment;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.Communication.Internal.Server.NamedPipes.Options;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelleRen.Core.EndPointProtection;
using TelleRen.Persistence.Contracts.Options;
using Xunit;

namespace Calvelix.AntivirusService.Tests;

/// <summary>
/// The antivirus service as AntivirusService.StartInternal builds it (its settings, container and
/// services, migrations, hosted startup), without the web listener; its database (a fresh install),
/// engine data and authentication pipe are moved to a temporary folder.
/// </summary>
public sealed class ServiceHost : IAsyncLifetime
{
    private readonly string _root = Directory.CreateTempSubdirectory("antivirusservice-").FullName;
    private WebApplication _app = null!;

    public IContainer Container { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        var environment = new EnvironmentNameProvider();
        var configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environment, "Calvelix.AntivirusService");
        var builder = WebApplication.CreateBuilder();
        builder.ConfigureHost(configuration);
        builder.Host.ConfigureContainer<ContainerBuilder>((_, c) =>
        {
            var database = Path.Combine(_root, "antivirus.db");
            c.RegisterInstance(new PersistenceOptions(database));
            c.RegisterDecorator<ServiceOptions>((_, _, options) =>
                options with { PathToDb = database, DbExistedOnStartUp = false, ServiceDataDirectory = _root });
            c.RegisterInstance(new NamedPipeAuthenticationOptions("av-tests-" + Guid.NewGuid().ToString("N")));
        });
        builder.ConfigureServices(configuration, environment);
        _app = builder.Build();

        Container = (IContainer)_app.Services.GetAutofacRoot();
        Container.Resolve<EppInstallerOptions>().AppDataDirectoryPath = Path.Combine(_root, "engine");
        await PersistenceConfig.ConfigurePersistence(_app, Container);
        await _app.Services.GetServices<IHostedService>().OfType<AntivirusServiceStartup>().Single().StartAsync(CancellationToken.None);
    }

    public string NewFolder(string name) => Directory.CreateDirectory(Path.Combine(_root, name)).FullName;

    public async Task DisposeAsync()
    {
        await _app.DisposeAsync();
        SqliteConnection.ClearAllPools();
        Directory.Delete(_root, recursive: true);
    }

    /// <summary>
    /// Polls until the check holds; the scan runs in the background and reports through events.
    /// </summary>
    public static async Task<T> WaitFor<T>(Func<Task<T>> read, Func<T, bool> done, string what)
    {
        var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(20);
        while (true)
        {
            var value = await read();
            if (done(value))
            {
                return value;
            }

            if (DateTime.UtcNow > deadline)
            {
                throw new TimeoutException("Timed out waiting for " + what);
            }

            await Task.Delay(100);
        }
    }
}

/// <summary>
/// One service a test run: the test classes share it and run one after another.
/// </summary>
[CollectionDefinition(Name)]
public class ServiceCollection : ICollectionFixture<ServiceHost>
{
    public const string Name = "antivirus service";
}
