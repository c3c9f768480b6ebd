/*
 * Handles commands that add or remove file-path scan exclusions, keeping the repository, the
 * antivirus engine and event subscribers in step. Adding filters and deduplicates the request and
 * stores it. It then sends to the engine, and announces, only the entries the repository returns
 * as added. Removing deletes the stored entry, removes the path from the engine in two spellings,
 * and announces the removal. Engine errors are logged and swallowed, so storage and events go
 * ahead even when the engine call fails.
 */
using MediatR;
using NLog;
using TelleRen.Core.Contracts.Exclusions;
using TelleRen.Persistence.Contracts.Exclusions;
using Calvelix.AntivirusService.Features.Exclusions.Events;
using Calvelix.AntivirusService.Features.Exclusions.Mappers;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Commands.Handlers;

public class ScanExclusionsCommandsHandler : IRequestHandler<AddScanExclusionsCommand>,
    IRequestHandler<RemoveScanExclusionCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IEventAggregator _eventAggregator;
    private readonly IExclusionConfigurator _exclusionsConfigurator;
    private readonly IScanExclusionRepository _scanExclusionRepository;

    public ScanExclusionsCommandsHandler(IEventAggregator eventAggregator,
        IExclusionConfigurator exclusionsConfigurator,
        IScanExclusionRepository scanExclusionRepository)
    {
        _eventAggregator = eventAggregator;
        _exclusionsConfigurator = exclusionsConfigurator;
        _scanExclusionRepository = scanExclusionRepository;
    }

    public async Task Handle(AddScanExclusionsCommand request, CancellationToken cancellationToken)
    {
        // A null list stays null. Blank paths are dropped, and DistinctBy keeps the first entry
        // per path using case-sensitive string equality. So [C:\a, C:\a, " "] becomes [C:\a],
        // while C:\A and C:\a both survive.
        var exclusionsToAdd = request.ExclusionsToAdd?
            .Where(p => !string.IsNullOrWhiteSpace(p.FilePath))
            .DistinctBy(f => f.FilePath)
            .ToList();

        if (exclusionsToAdd is null or { Count: 0 }) return;

        _logger.Info($"Adding {string.Join(",", exclusionsToAdd.Select(f => f.FilePath))} exclusions");

        var exclusions = exclusionsToAdd.Select(e => e.ToPersistence()).ToArray();

        var addedExclusions = await _scanExclusionRepository.AddExclusions(exclusions);

        // Only the entries the repository reports as added go on to the engine and the event. An
        // empty result stops here without publishing anything.
        if (!addedExclusions.Any()) return;

        await TryExcludeFromAvEngine(addedExclusions.Select(e => e.FilePath));

        await NotifyScanExclusionsAdded(addedExclusions.Select(e => e.ToExternal()));
    }


    public async Task Handle(RemoveScanExclusionCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Removing {request.FilePath} from exclusions");

        await _scanExclusionRepository.RemoveExclusion(request.FilePath);

        // The engine removal and the event both happen without checking what the repository call
        // did.
        await TryRemoveExclusionFromAvEngine(WithAllFormats(request.FilePath));

        await NotifyScanExclusionRemoved(request.FilePath);
    }


    private async Task NotifyScanExclusionsAdded(IEnumerable<Contracts.Exclusions.Models.ScanExclusion> addedScanExclusions)
    {
        await _eventAggregator.PublishAsync(new ScanExclusionsAdded
        {
            AddedExclusions = addedScanExclusions.ToArray(),
        });
    }

    private async Task NotifyScanExclusionRemoved(string path)
    {
        await _eventAggregator.PublishAsync(new ScanExclusionRemoved { FilePath = path, });
    }


    /// <summary>
    /// Any exception from the engine is logged and dropped here, with no failure event, so the
    /// caller goes on to publish ScanExclusionsAdded regardless.
    /// </summary>
    private async Task TryExcludeFromAvEngine(IEnumerable<string> exclusions)
    {
        try
        {
            await _exclusionsConfigurator.AddExcludedPaths(exclusions.ToArray());
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Failed to exclude from engine");
        }
    }

    private async Task TryRemoveExclusionFromAvEngine(string[] paths)
    {
        try
        {
            await _exclusionsConfigurator.RemoveExcludedPaths(paths);
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Failed to remove exclusion from engine");
        }
    }

    /// <summary>
    /// Returns the path plus its Windows extended-length form, so C:\a gives C:\a and \\?\C:\a, and
    /// the engine is asked to drop both spellings.
    /// </summary>
    private static string[] WithAllFormats(string path)
    {
        return new[]
        {
            path,
            @$"\\?\{path}",
        };
    }
}
