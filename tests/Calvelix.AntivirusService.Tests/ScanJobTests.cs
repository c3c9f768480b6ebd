using Autofac;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Exclusions.Hubs;
using Calvelix.AntivirusService.Features.ProtectionHistory.Hubs;
using Calvelix.AntivirusService.Features.ProtectionStatus.Hubs;
using Calvelix.AntivirusService.Features.Quarantine.Hubs;
using Calvelix.AntivirusService.Features.Scanning.Hubs;
using Calvelix.AntivirusService.Features.Settings.Hubs;
using Xunit;

namespace Calvelix.AntivirusService.Tests;

/// <summary>
/// The scan, quarantine and exclusion jobs through the service's hubs, as the client app calls them.
/// </summary>
[Collection(ServiceCollection.Name)]
public class ScanJobTests
{
    /// <summary>
    /// Written into files so each one is detected as a threat.
    /// </summary>
    private const string Eicar = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";

    /// <summary>
    /// The service is shared by the collection, so each test scans its own folder and picks out its
    /// scan by folder path.
    /// </summary>
    private readonly ServiceHost _host;

    public ScanJobTests(ServiceHost host)
    {
        _host = host;
    }

    private ThreatHub Threats => _host.Container.Resolve<ThreatHub>();

    [Fact]
    public async Task Custom_scan_stores_the_EICAR_threat_and_shows_the_scan_in_protection_history()
    {
        var folder = _host.NewFolder("custom");
        var infected = WriteEicar(folder, "eicar.com");
        File.WriteAllText(Path.Combine(folder, "clean.txt"), "nothing to see");

        var scan = await Scan(folder);

        Assert.Equal(ScanType.SelectedFiles, scan.ScanType);
        Assert.Equal(ScanState.Completed, scan.ScanState);
        Assert.Equal(1, scan.TotalThreatsFound);
        var threat = Assert.Single(await Threats.GetScanThreats(scan.ScanId));
        Assert.Equal(infected, threat.Path);
        Assert.Equal(ThreatStatus.New, threat.Status);
        // The threat stays New while the infected file is already gone from its folder.
        Assert.False(File.Exists(infected));
    }

    [Fact]
    public async Task Quarantined_threats_are_deleted_or_restored_and_a_restored_file_is_excluded()
    {
        var folder = _host.NewFolder("quarantine");
        var deleted = WriteEicar(folder, "delete.com");
        var restored = WriteEicar(folder, "restore.com");
        var threats = await Threats.GetScanThreats((await Scan(folder)).ScanId);
        var toDelete = threats.Single(t => t.Path == deleted);
        var toRestore = threats.Single(t => t.Path == restored);

        // The second threat is marked only after DeleteThreats, and the expected actions show each
        // call handled just the threat marked before it.
        await Threats.UpdateThreatMarkedForDeletion(toDelete.Id, true);
        await Threats.DeleteThreats();
        await Threats.UpdateThreatMarkedForDeletion(toRestore.Id, true);
        await Threats.RestoreThreats();

        Assert.Equal(ThreatResolveAction.Delete, (await Threats.GetThreat(toDelete.Id))!.ResolveAction);
        Assert.Equal(ThreatResolveAction.Restore, (await Threats.GetThreat(toRestore.Id))!.ResolveAction);
        Assert.All(await Threats.GetScanThreats(toDelete.ScanId!.Value), t => Assert.Equal(ThreatStatus.Resolved, t.Status));
        Assert.False(File.Exists(deleted));
        // The restored file has its original content back, and its path is added to the scan
        // exclusions.
        Assert.Equal(Eicar, File.ReadAllText(restored));
        Assert.Contains(await _host.Container.Resolve<ExclusionHub>().GetScanExclusions(), e => e.FilePath == restored);
    }

    [Fact]
    public async Task An_excluded_file_is_left_out_of_the_next_scan()
    {
        var folder = _host.NewFolder("excluded");
        var excluded = WriteEicar(folder, "excluded.com");
        var found = WriteEicar(folder, "found.com");

        await _host.Container.Resolve<ExclusionHub>().AddScanExclusions(
            [new ScanExclusion { FileName = "excluded.com", FilePath = excluded }]);
        var scan = await Scan(folder);

        Assert.Equal(1, scan.TotalThreatsFound);
        Assert.Equal(found, Assert.Single(await Threats.GetScanThreats(scan.ScanId)).Path);
        // The excluded file stays in place, unlike a detected one.
        Assert.True(File.Exists(excluded));
    }

    [Fact]
    public async Task After_a_completed_scan_the_protection_status_needs_no_scan_and_gives_its_end_time()
    {
        // One second back allows for slack against the stored end time.
        var before = DateTime.UtcNow.AddSeconds(-1);
        await Scan(_host.NewFolder("status"));

        var status = await _host.Container.Resolve<ProtectionStatusHub>().GetProtectionStatus();

        Assert.False(status.IsScanNeeded);
        Assert.True(status.LastCompletedScanEndTime >= before);
    }

    private static string WriteEicar(string folder, string name)
    {
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, Eicar);
        return path;
    }

    /// <summary>
    /// Starts a custom scan of the folder and waits for it in protection history. The client app
    /// hands the service the subscription's end first; with none stored, no scan starts.
    /// </summary>
    private async Task<ScanCompletedHistoryItem> Scan(string folder)
    {
        // Thirty days ahead keeps the subscription unexpired for the whole run.
        await _host.Container.Resolve<SettingsHub>().SetSubscriptionExpirationDate(DateTime.UtcNow.AddDays(30));
        // Waits for any earlier scan on the shared service to end before this one starts.
        await ServiceHost.WaitFor(() => _host.Container.Resolve<ScanHub>().IsScanning(), scanning => !scanning, "no scan in progress");

        await _host.Container.Resolve<ScanHub>().StartCustomScan(new CustomScanRequest { Paths = [folder] });

        var history = await ServiceHost.WaitFor(
            () => _host.Container.Resolve<ProtectionHistoryHub>().GetAllProtectionHistoryItems(),
            r => r.Items.OfType<ScanCompletedHistoryItem>().Any(i => i.ScanPaths.Contains(folder)),
            "the scan of " + folder + " in protection history");
        // Matched by path, since protection history also holds the scans of other tests.
        return history.Items.OfType<ScanCompletedHistoryItem>().Single(i => i.ScanPaths.Contains(folder));
    }
}
