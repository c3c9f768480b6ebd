using Autofac;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Timing;
using Microsoft.Extensions.Configuration;
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.Contracts.License;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Core.Contracts.Quarantine.Events;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Events;
using TelleRen.Core.Contracts.Scanning.Models;
using TelleRen.Core.Registration;
using Xunit;

namespace TelleRen.Core.Tests;

/// <summary>
/// The engine clients as the antivirus service joins them (RegisterEndpointProtection), over the
/// engine SDK stand-in, in a temporary folder.
/// </summary>
public sealed class EndpointProtectionTests : IDisposable
{
    /// <summary>
    /// The standard antivirus test file text; the engine must report it as a threat.
    /// </summary>
    private const string Eicar = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";
    /// <summary>
    /// Bounds every event wait, so a missing event fails the test instead of hanging it.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

    /// <summary>
    /// A fresh temporary root per test; Dispose deletes it after the container.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("tellerencore-").FullName;
    private readonly IContainer _container;

    public EndpointProtectionTests()
    {
        // Short timeouts and retry interval keep a failed connection from stalling the test;
        // progress events every 0.1 s.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["EppConnection:ConnectionTimeout"] = "00:00:05",
                ["EppConnector:ConnectionTimeout"] = "00:00:05",
                ["EppConnector:RetryInterval"] = "00:00:01",
                ["EppConnector:ServiceStartTimeout"] = "00:00:05",
                ["EppInstaller:ServiceName"] = "EndpointProtection",
                ["EppInstaller:UpdateServerUrl"] = "http://127.0.0.1/update",
                ["ManualScanner:ScanStatisticsChangedNotificationInterval"] = "00:00:00.100",
                ["ManualScanner:MaxAllowedProgressPercentage"] = "99",
                ["ManualScanner:FullScanFileCountBasedOnStatistics"] = "100000"
            })
            .Build();

        var builder = new ContainerBuilder();
        // Install, data and service paths all lie under the temporary root.
        builder.RegisterEndpointProtection(configuration, Path.Combine(_root, "install"), Path.Combine(_root, "data"),
            "ui", "cac", Path.Combine(_root, "service", "service.exe"), new EnvironmentNameProvider());
        // Clock and scan history come from the test; NoScanHistory reports no earlier file count.
        builder.RegisterType<TimeProviderObsolete>().As<ITimeProvider>();
        builder.RegisterInstance(new NoScanHistory()).As<IScanInfoProvider>();
        _container = builder.Build();
    }

    [Fact]
    public async Task CustomScanReportsTheEicarFileAndQuarantinesIt()
    {
        var folder = Directory.CreateDirectory(Path.Combine(_root, "scanned")).FullName;
        var infected = Path.Combine(folder, "eicar.com");
        File.WriteAllText(infected, Eicar);
        // A clean file beside the threat: 2 files scanned, 1 threat.
        File.WriteAllText(Path.Combine(folder, "clean.txt"), "nothing to see");

        var (threat, finished, quarantined) = await Scan(folder, scanId: 7);

        Assert.Equal(infected, threat.FilePath);
        Assert.Equal(7, threat.ScanId);
        Assert.False(threat.FoundByRealtimeProtection);
        Assert.Equal(2, finished.FilesScannedCount);
        Assert.Equal(1, finished.ThreatsCount);
        Assert.False(finished.WasCancelled);
        Assert.Equal(infected, quarantined.OriginalPath);
        // Quarantine removes the file from its original place.
        Assert.False(File.Exists(infected));
    }

    [Fact]
    public async Task QuarantinedFileIsRestoredToTheGivenPath()
    {
        var folder = Directory.CreateDirectory(Path.Combine(_root, "restore")).FullName;
        var infected = Path.Combine(folder, "eicar.com");
        File.WriteAllText(infected, Eicar);
        var (_, _, quarantined) = await Scan(folder, scanId: 1);
        var quarantiner = _container.Resolve<IQuarantiner>();

        // Restore puts the original contents back at the given path.
        Assert.True(await quarantiner.TryRestore(quarantined.Id, infected));

        Assert.Equal(Eicar, File.ReadAllText(infected));
        // A second restore of the same id fails: the item has left quarantine.
        Assert.False(await quarantiner.TryRestore(quarantined.Id, infected));
    }

    [Fact]
    public async Task TheEngineIsNotLicensed()
    {
        var licenseManager = _container.Resolve<IAntivirusLicenseManager>();
        var licenseFile = Path.Combine(_root, "licence.key");
        File.WriteAllText(licenseFile, "any licence");

        // true both before and after: a rejected licence update leaves the engine unlicensed.
        Assert.True(await licenseManager.IsExpiring(0));
        await Assert.ThrowsAnyAsync<Exception>(() => licenseManager.UpdateLicense(licenseFile));
        Assert.True(await licenseManager.IsExpiring(0));
    }

    private async Task<(ThreatFound Threat, ScanFinished Finished, ThreatFileQuarantined Quarantined)> Scan(string folder, int scanId)
    {
        var quarantiner = _container.Resolve<IQuarantiner>();
        var scanner = _container.Resolve<IManualScanner>();
        var threat = new TaskCompletionSource<ThreatFound>();
        var finished = new TaskCompletionSource<ScanFinished>();
        var quarantined = new TaskCompletionSource<ThreatFileQuarantined>();
        // Handlers attached before connecting and starting, so no early event is missed;
        // TrySetResult keeps only the first of each.
        scanner.ThreatFound += (_, e) => threat.TrySetResult(e);
        scanner.ScanFinished += (_, e) => finished.TrySetResult(e);
        quarantiner.ItemAdded += (_, e) => quarantined.TrySetResult(e);

        // Connected before StartScan is sent.
        await _container.Resolve<IAntivirusEngineConnector>().Reconnect();
        await scanner.StartScan(new StartScanCommand
        {
            Type = ScanType.SelectedFiles,
            Paths = [folder],
            ScheduleId = null,
            IsMissedSchedule = false,
            StartDate = DateTime.UtcNow,
            ScanId = scanId
        });

        // Each wait has its own timeout, so the slowest event can take up to 20 s on its own.
        return (await threat.Task.WaitAsync(Timeout), await finished.Task.WaitAsync(Timeout), await quarantined.Task.WaitAsync(Timeout));
    }

    public void Dispose()
    {
        // Container first, so its services are gone before their folder is removed.
        _container.Dispose();
        Directory.Delete(_root, recursive: true);
    }

    private sealed class NoScanHistory : IScanInfoProvider
    {
        /// <summary>
        /// null: no earlier scan has a file count.
        /// </summary>
        public Task<long?> GetLastScanFileCount(ScanType scanType) => Task.FromResult<long?>(null);
    }
}
