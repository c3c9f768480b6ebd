/*
 * Keeps the antivirus engine's excluded paths in line with the scan exclusions stored in the
 * repository. Each engine connection and each completed file scan triggers a full comparison. The
 * engine's current list and the stored list are read, the difference is computed both ways,
 * missing paths are added and extra paths are removed. Errors are logged and never reach the event
 * aggregator.
 */
using NLog;
using TelleRen.Core.Contracts.Exclusions;
using TelleRen.Persistence.Contracts.Exclusions;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.ProcessManagers;

public class ScanExclusionSynchronizer : IHandle<AntivirusEngineConnected>,
    IHandle<FileScanCompleted>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IScanExclusionRepository _scanExclusionRepository;
    private readonly IExclusionConfigurator _exclusionConfigurator;

    public ScanExclusionSynchronizer(IEventAggregator eventAggregator, IScanExclusionRepository scanExclusionRepository,
        IExclusionConfigurator exclusionConfigurator)
    {
        _scanExclusionRepository = scanExclusionRepository;
        _exclusionConfigurator = exclusionConfigurator;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        await SynchronizeScanExclusions();
    }

    public async Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        await SynchronizeScanExclusions();
    }

    private async Task SynchronizeScanExclusions()
    {
        try

        {
            var currentPaths = await _exclusionConfigurator.GetExcludedPaths();
            var desiredPaths = await GetAllExcludedPaths();
            // Except gives distinct set differences using default string equality, which is
            // case-sensitive; for engine {A, B} and stored {B, C}, C is added and A is removed.
            var pathsToAdd = desiredPaths.Except(currentPaths).ToArray();
            var pathsToRemove = currentPaths.Except(desiredPaths).ToArray();

            // Adds run before removals, and each path has its own try, so one failed call doesn't
            // stop the rest.
            foreach (var path in pathsToAdd)
            {
                await TryAddExclusion(path);
            }

            foreach (var path in pathsToRemove)
            {
                await TryRemoveExclusion(path);
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Error setting exclusions");
        }
    }

    private async Task TryAddExclusion(string path)
    {
        try
        {
            await _exclusionConfigurator.AddExcludedPath(path);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Failed to add exclusion to AV engine");
        }
    }

    private async Task TryRemoveExclusion(string path)
    {
        try
        {
            await _exclusionConfigurator.RemoveExcludedPath(path);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Failed to remove exclusion from AV engine");
        }
    }

    private async Task<string[]> GetAllExcludedPaths()
    {
        var dbExclusions = await _scanExclusionRepository.GetExclusions();
        // Only the FilePath of each stored exclusion is compared, so its other fields don't affect
        // synchronization.
        return dbExclusions.Select(e => e.FilePath).ToArray();
    }
}
