/*
 * Handles commands that add or remove web exclusions of URL, domain, subdomain or IPv4 type,
 * keeping the repository, the antivirus engine and event subscribers in step. Adding builds the
 * exclusion through WebExclusionFactory and stores it. It then uses the stored copy for both the
 * engine call and the added event. Removing works from the record the repository hands back, so
 * the engine and event get the stored type and values rather than anything from the request. An
 * engine failure is logged and published as its own failure event, and the added or removed event
 * still follows.
 */
using MediatR;
using NLog;
using TelleRen.Core.Contracts.Exclusions;
using TelleRen.Core.Contracts.NetProtection.Mappers;
using TelleRen.Persistence.Contracts.Exclusions;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Features.Exclusions.Events;
using Calvelix.AntivirusService.Features.Exclusions.Mappers;
using Calvelix.AntivirusService.Features.Exclusions.Shared;
using Calvelix.Messaging;
using WebExclusion = Calvelix.AntivirusService.Contracts.Exclusions.Models.WebExclusion;
using WebExclusionType = Calvelix.AntivirusService.Contracts.Exclusions.Models.WebExclusionType;

namespace Calvelix.AntivirusService.Features.Exclusions.Commands.Handlers;

public class WebExclusionCommandsHandler : IRequestHandler<AddWebExclusionCommand>,
    IRequestHandler<RemoveWebExclusionCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IWebExclusionRepository _webExclusionRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly IExclusionConfigurator _exclusionConfigurator;

    public WebExclusionCommandsHandler(IWebExclusionRepository webExclusionRepository,
        IExclusionConfigurator exclusionConfigurator,
        IEventAggregator eventAggregator)
    {
        _webExclusionRepository = webExclusionRepository;
        _exclusionConfigurator = exclusionConfigurator;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(AddWebExclusionCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Adding {request.WebExclusionType} exclusion: {request.Address}");

        var exclusion = WebExclusionFactory.Create(request.Address, request.WebExclusionType);

        // The repository result replaces the factory-built value. The Id and fields sent to the
        // engine and carried in WebExclusionAdded are therefore the ones the repository returned.
        var persistenceExclusion = await _webExclusionRepository.AddExclusion(exclusion.ToPersistence());

        exclusion = persistenceExclusion.ToExternal();

        await TryAddExclusion(exclusion);

        // ShouldNotifyWhenAdded is passed through from the command unchanged. This line runs even
        // after an engine failure, so subscribers can receive both the failure event and the added
        // event.
        await NotifyWebExclusionAdded(exclusion, request.ShouldNotifyWhenAdded);
    }

    public async Task Handle(RemoveWebExclusionCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Removing web exclusion");

        // RemoveExclusion yields the removed record or null. On null the handler only logs, making
        // no engine call and publishing no event.
        var exclusion = await _webExclusionRepository.RemoveExclusion(request.Id);

        if (exclusion != null)
        {
            await TryRemoveExclusion(exclusion.ToExternal());

            await NotifyWebExclusionRemoved(exclusion.ToExternal());
        }
    }

    /// <summary>
    /// Domain and IPv4 both pass the bare address, while SubDomain passes the domain run
    /// through ToAllSubdomain. An unknown type throws inside the try, so it is logged and reported
    /// as an engine failure rather than escaping.
    /// </summary>
    private async Task TryAddExclusion(WebExclusion exclusion)
    {
        try
        {
            await (exclusion.Type switch
            {
                WebExclusionType.Url => _exclusionConfigurator.AddExcludedUrl(exclusion.Url),
                WebExclusionType.Domain => _exclusionConfigurator.AddExcludedAddress(exclusion.Domain),
                WebExclusionType.SubDomain => _exclusionConfigurator.AddExcludedAddress(exclusion.Domain.ToAllSubdomain()),
                WebExclusionType.IPv4 => _exclusionConfigurator.AddExcludedAddress(exclusion.Domain),
                _ => throw new ArgumentException(exclusion.Type.ToString())
            });
        }
        catch (Exception exception)
        {
            _logger.Error(exception, $"Failed to add exclusion {exclusion.Url}, type {exclusion.Type}");

            await NotifyWebExclusionAddToAntivirusEngineFailed(exclusion, exception);
        }
    }

    /// <summary>
    /// Mirrors the dispatch in TryAddExclusion, so each type is removed with the same value
    /// transform used when adding, ToAllSubdomain for SubDomain. An unknown type throws inside the
    /// try and ends up as a failure event.
    /// </summary>
    private async Task TryRemoveExclusion(WebExclusion exclusion)
    {
        try
        {
            await (exclusion.Type switch
            {
                WebExclusionType.Url => _exclusionConfigurator.RemoveExcludedUrl(exclusion.Url),
                WebExclusionType.Domain => _exclusionConfigurator.RemoveExcludedAddress(exclusion.Domain),
                WebExclusionType.SubDomain => _exclusionConfigurator.RemoveExcludedAddress(exclusion.Domain.ToAllSubdomain()),
                WebExclusionType.IPv4 => _exclusionConfigurator.RemoveExcludedAddress(exclusion.Domain),
                _ => throw new ArgumentException(exclusion.Type.ToString())
            });
        }
        catch (Exception exception)
        {
            _logger.Error(exception, $"Failed to remove exclusion {exclusion.Url}, type {exclusion.Type}");

            // The failure event carries only Url, type and exception, not Id or Domain. Beyond the
            // log, it is the only signal of the failure.
            await NotifyWebExclusionRemoveFromAntivirusEngineFailed(exclusion, exception);
        }
    }

    /// <summary>
    /// Copies the exclusion's fields into WebExclusionAdded one by one. A new field on WebExclusion
    /// reaches subscribers only if it is added here too.
    /// </summary>
    private async Task NotifyWebExclusionAdded(WebExclusion exclusion, bool shouldNotifyWhenAdded)
    {
        await _eventAggregator.PublishAsync(new WebExclusionAdded
        {
            Id = exclusion.Id,
            Url = exclusion.Url,
            Domain = exclusion.Domain,
            Type = exclusion.Type,
            ShouldNotifyWhenAdded = shouldNotifyWhenAdded
        });
    }

    private async Task NotifyWebExclusionRemoved(WebExclusion exclusion)
    {
        await _eventAggregator.PublishAsync(new WebExclusionRemoved
        {
            Id = exclusion.Id,
            Url = exclusion.Url,
            Domain = exclusion.Domain,
            Type = exclusion.Type
        });
    }

    /// <summary>
    /// Unlike the added and removed events, this one carries the Exception object itself along with
    /// the Url and type.
    /// </summary>
    private async Task NotifyWebExclusionAddToAntivirusEngineFailed(WebExclusion exclusion, Exception exception)
    {
        await _eventAggregator.PublishAsync(new WebExclusionAddToAntivirusEngineFailed
        {
            Url = exclusion.Url,
            ExclusionType = exclusion.Type,
            Exception = exception
        });
    }

    private async Task NotifyWebExclusionRemoveFromAntivirusEngineFailed(WebExclusion exclusion, Exception exception)
    {
        await _eventAggregator.PublishAsync(new WebExclusionRemoveFromAntivirusEngineFailed
        {
            Url = exclusion.Url,
            ExclusionType = exclusion.Type,
            Exception = exception
        });
    }
}
