using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Dialogs;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Functional;
using NSubstitute;
using TelleRen.Quarantine.Managers;
using TelleRen.Threats;
using TelleRen.Threats.Models;

namespace Calvelix.Tests;

/// <summary>
/// A restore whose threats failed: the antivirus service reports a threat whose folder is gone as
/// MissingDirectory, and the quarantine screen's flow manager offers the folder picker for it;
/// an Unknown failure gets no picker.
/// </summary>
public class QuarantineRestoreFlowTests
{
    [Fact]
    public async Task A_missing_directory_failure_asks_for_a_folder_and_an_unknown_failure_does_not()
    {
        var threatsStore = Substitute.For<IThreatsStore>();
        var calculator = Substitute.For<IRemainingDaysInQuarantineCalculator>();
        // Threat 7's original file path is where the folder picker is expected to start.
        threatsStore.GetThreatOrDefault(7).Returns(new ThreatModel(7, @"C:\gone\seven.exe", DateTime.UtcNow, calculator));
        threatsStore.GetThreatOrDefault(8).Returns(new ThreatModel(8, @"C:\kept\eight.exe", DateTime.UtcNow, calculator));
        var directoryManager = Substitute.For<IDirectoryManager>();
        // The picker always returns D:\restored, so the asserts tell the two threats apart by id.
        directoryManager.SelectDirectory(Arg.Any<string>()).Returns(Option<string>.Some(@"D:\restored"));
        var threatClient = Substitute.For<IThreatClient>();
        var manager = new FailedResolveFlowManager(Substitute.For<IEventAggregator>(),
            Substitute.For<ILegacyDialogManager>(), threatsStore, threatClient, directoryManager);

        // The two empty callbacks are not checked by this test.
        await manager.HandleResolveFailures(new ThreatsResolved
        {
            SuccessfullyResolvedThreatIds = [],
            FailedToResolveThreatErrors =
            [
                new ResolveFailure { ThreatId = 7, Error = ResolveError.MissingDirectory },
                new ResolveFailure { ThreatId = 8, Error = ResolveError.Unknown }
            ],
            ResolveType = ResolveType.Restore
        }, () => { }, () => { });

        // There must be exactly one picker call overall, because threat 8's Unknown failure opens
        // none.
        directoryManager.Received(1).SelectDirectory(Arg.Any<string>());
        directoryManager.Received(1).SelectDirectory(@"C:\gone\seven.exe");
        // The chosen folder goes to a restore of threat 7 only.
        await threatClient.Received(1).RestoreThreatToDirectory(7, @"D:\restored");
        await threatClient.DidNotReceive().RestoreThreatToDirectory(8, Arg.Any<string>());
    }
}
