/*
 * Runs a shared pipeline for resolving quarantined threats with a strategy that the subclass
 * supplies. Subclasses choose the threats: those marked in the repository, one threat by id, or
 * all unresolved threats found before a given time. Each selection is mapped to the external
 * Threat model and resolved one threat at a time. Successes are written back as Resolved, and then
 * a single ThreatsResolved event reports the successes, the failures and whether unresolved
 * threats remain. An exception from one threat counts as UnknownError and does not stop the batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Mappers;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.Messaging;
using Threat = Calvelix.AntivirusService.Contracts.Quarantine.Models.Threat;
using ThreatStatus = Calvelix.AntivirusService.Contracts.Quarantine.Models.ThreatStatus;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers;

public abstract class ThreatsResolverBase(
    IEventAggregator eventAggregator,
    IThreatRepository threatRepository)
{
    private readonly IThreatRepository _threatRepository = threatRepository;
    private readonly IEventAggregator _eventAggregator = eventAggregator;

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    protected async Task ResolveMarkedThreats(IResolveStrategy strategy)
    {
        var threatsToResolve = await _threatRepository.GetThreatsToResolve();
        var threats = threatsToResolve
            .Select(t => QuarantineModelMapper.ToExternal(t))
            .ToArray();

        // An empty selection returns before logging or publishing, so no ThreatsResolved event is
        // raised.
        if (threats.Length == 0)
        {
            return;
        }

        await ResolveThreats(strategy, threats);
    }

    protected async Task ResolveThreat(IResolveStrategy strategy, int threatId)
    {
        var threatToResolve = await _threatRepository.GetThreat(threatId);
        // An unknown id is ignored, and no event is published.
        if (threatToResolve is null)
        {
            return;
        }

        var threat = QuarantineModelMapper.ToExternal(threatToResolve);
        // A single threat goes through the batch path, so it gets the same persistence, logging
        // and event handling.
        await ResolveThreats(strategy, [threat]);
    }
    
    protected async Task ResolveThreatsFoundEarlierThan(IResolveStrategy strategy, DateTime timeRemoveFoundBefore)
    {
        var threatsToResolve = await _threatRepository.GetAllUnresolvedThreatsFoundEarlierThan(timeRemoveFoundBefore);
        var threats = threatsToResolve
            .Select(t => QuarantineModelMapper.ToExternal(t))
            .ToArray();

        // Same empty-selection rule as ResolveMarkedThreats.
        if (threats.Length == 0)
        {
            return;
        }

        await ResolveThreats(strategy, threats);
    }

    private async Task ResolveThreats(IResolveStrategy strategy, ICollection<Threat> threatsToResolve)
    {
        LogResolvingThreats(threatsToResolve.Count);

        var restoredThreats = await ResolveThreatsInternal(strategy, threatsToResolve);

        // Item1 is the threat and Item2 its ResolveResult, in the order ResolveThreatsInternal
        // produced them.
        var resolvedThreats = restoredThreats
            .Where(t => t.Item2.WasSuccess)
            .Select(t => t.Item1)
            .ToArray();

        var failedToResolveThreats = restoredThreats
            .Where(t => !t.Item2.WasSuccess)
            .ToArray();

        // The repository update is skipped when nothing succeeded. The event is still published,
        // with zero successes.
        if (resolvedThreats.Length != 0)
        {
            await UpdateThreatsToResolved(resolvedThreats, strategy.ResolveType);
        }

        // Built after the update, so the HasUnresolvedThreats query runs once the successful
        // threats are already stored as Resolved.
        var @event = await CreateThreatsResolved(resolvedThreats, failedToResolveThreats, strategy.ResolveType);

        LogResolveResult(@event);
        
        await _eventAggregator.PublishAsync(@event);
    }

    private async Task<ThreatsResolved> CreateThreatsResolved(
        IEnumerable<Threat> resolvedThreats,
        IEnumerable<(Threat Threat, ResolveResult Result)> failedToResolvedThreats,
        ResolveType resolveType)
    {
        var remainingUnresolvedThreats = await _threatRepository.HasUnresolvedThreats();

        var resolveThreatsIds = resolvedThreats.Select(t => t.Id).ToArray();
        // Only failed results reach this point, and those always come from the error constructor,
        // so Error is set. GetValueOrDefault would fall back to the enum default otherwise.
        var resolveErrors = failedToResolvedThreats
            .Select(t => new ResolveFailure()
            {
                ThreatId = t.Threat.Id, Error = t.Result.Error.GetValueOrDefault()
            })
            .ToArray();

        return new ThreatsResolved(resolveThreatsIds, resolveErrors, remainingUnresolvedThreats, resolveType);
    }

    private async Task UpdateThreatsToResolved(Threat[] threatsToResolve, ResolveType resolveType)
    {
        // Mutates the caller's Threat objects in place before mapping them to persistence. Each
        // one is marked Resolved, loses its quarantine path and item id, and records the action
        // derived from the strategy's type.
        foreach (var threat in threatsToResolve)
        {
            threat.Status = ThreatStatus.Resolved;
            threat.QuarantinePath = null;
            threat.QuarantineItemId = null;
            threat.ResolveAction = ResolveTypeModelMapper.ToThreatResolveAction(resolveType);
        }

        var persistenceThreats = threatsToResolve
            .Select(t => QuarantineModelMapper.ToPersistence(t))
            .ToArray();
        
        await _threatRepository.UpdateMultiple(persistenceThreats);
    }

    private static async Task<ICollection<(Threat Threat, ResolveResult Result)>> ResolveThreatsInternal(
        IResolveStrategy strategy,
        IEnumerable<Threat> threatsToResolve)
    {
        // Threats are resolved sequentially, in input order, and each is paired with its outcome
        // in that same order.
        var restoredThreats = new List<(Threat, ResolveResult)>();
        foreach (var threat in threatsToResolve)
        {
            var result = await TryResolveThreat(strategy, threat);
            restoredThreats.Add((threat, result));
        }

        return restoredThreats;
    }

    private static async Task<ResolveResult> TryResolveThreat(
        IResolveStrategy strategy,
        Threat threat)
    {
        // A strategy exception is logged and turned into UnknownError, so the remaining threats
        // are still processed.
        try
        {
            return await strategy.ResolveThreat(threat);
        }
        catch (Exception e)
        {
            _logger.Warn(e, $"Failed to resolve threat. Threat id: {threat.Id}, path: {threat.Path ?? "<NULL>"}");
            return ResolveResult.UnknownError;
        }
    }
    
    private static void LogResolvingThreats(int totalThreatsToResolve)
    {
        _logger.Info($"Resolving quarantined threats ({totalThreatsToResolve}).");
    }
    
    private static void LogResolveResult(ThreatsResolved threatsResolved)
    {
        var message = "Resolve result. " +
                      $"Total succesfully resolved: {threatsResolved.SuccessfullyResolvedThreatIds.Length}, " +
                      $"Total failed to resolve: {threatsResolved.FailedToResolveThreatErrors.Length}, " +
                      $"Total remaining unresolved: {threatsResolved.RemainsUnresolvedThreats}.";
        
        _logger.Info(message);
    }
}
