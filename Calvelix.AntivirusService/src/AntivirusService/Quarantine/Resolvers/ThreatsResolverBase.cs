/*
 * Loads threats from the repository in one of three ways: the set it reports as ready to resolve,
 * one threat by id, or unresolved threats found before a given time. Each threat is passed, one at
 * a time, to an IResolveStrategy. Threats the strategy resolves successfully are saved as Resolved
 * with their quarantine path cleared. A ThreatsResolved event is then published through the event
 * aggregator, listing resolved ids, per-threat failures, the strategy's ResolveType and whether
 * any unresolved threats remain.
 */
using NLog;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Quarantine.Events;
using Calvelix.AntivirusService.Quarantine.Resolvers.Models;
using Calvelix.AntivirusService.Quarantine.Resolvers.ResolveStrategies;
using Calvelix.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Quarantine.Resolvers
{
    public abstract class ThreatsResolverBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IThreatRepository _threatRepository;
        private readonly IEventAggregator _eventAggregator;

        protected ThreatsResolverBase(IEventAggregator eventAggregator, IThreatRepository threatRepository)
        {
            _eventAggregator = eventAggregator;
            _threatRepository = threatRepository;
        }

        protected async Task ResolveMarkedThreats(IResolveStrategy strategy)
        {
            var markedForRemovalThreats = await _threatRepository.GetThreatsToResolve();
            // An empty batch returns before logging or publishing, so no ThreatsResolved event is
            // sent when nothing matched.
            if (markedForRemovalThreats.Count == 0)
            {
                return;
            }

            await ResolveThreatsFrom(strategy, markedForRemovalThreats);
        }

        protected async Task ResolveThreat(IResolveStrategy strategy, int threatId)
        {
            var threatToResolve = await _threatRepository.GetThreat(threatId);
            // An unknown id ends quietly, with no log entry and no event.
            if (threatToResolve == null)
            {
                return;
            }

            // The single threat is wrapped in a one-element array so it follows the same resolve,
            // save and publish path as a batch.
            await ResolveThreatsFrom(strategy, new[] { threatToResolve });
        }

        protected async Task ResolveThreatsFoundEarlierThan(IResolveStrategy strategy, DateTime timeRemoveFoundBefore)
        {
            var threatsFoundBeforeTime = await _threatRepository.GetAllUnresolvedThreatsFoundEarlierThan(timeRemoveFoundBefore);
            if (threatsFoundBeforeTime.Count == 0)
            {
                return;
            }

            await ResolveThreatsFrom(strategy, threatsFoundBeforeTime);
        }

        private async Task ResolveThreatsFrom(IResolveStrategy strategy, ICollection<Threat> threats)
        {
            PrintInfo(threats.Count);
            var results = await ResolveThreats(strategy, threats);

            // Each result pairs a threat with its outcome and is split on WasSuccess; for example,
            // three threats with two successes give two to update and one failure to report.
            var threatsToUpdate = results.Where(r => r.Item2.WasSuccess).Select(r => r.Item1).ToArray();
            var failedResults = results.Where(r => !r.Item2.WasSuccess).ToArray();

            // When nothing succeeded the repository update is skipped, but the event is still
            // published with an empty resolved list.
            if (threatsToUpdate.Length != 0)
            {
                await MarkThreatsResolved(threatsToUpdate);
            }

            // This runs after MarkThreatsResolved, so the remaining-unresolved check is made after
            // the successful threats have been saved as resolved.
            var resolveUpdate = await MapDbThreats(threatsToUpdate, failedResults, strategy.ResolveType);
            PrintInfo(resolveUpdate);

            await _eventAggregator.PublishAsync(resolveUpdate);
        }

        private async Task<ThreatsResolved> MapDbThreats(IEnumerable<Threat> resolvedThreats, IEnumerable<(Threat, ResolveResult)> failedResults, ResolveType resolveType)
        {
            var hasUnresolvedThreats = await _threatRepository.HasUnresolvedThreats();

            var resolvedThreatIds = resolvedThreats.Select(t => t.Id).ToArray();
            // Error is read with GetValueOrDefault, so a failed result that carries no error is
            // reported with the default error value.
            var resolveErrors = failedResults.Select(r => new ResolveFailure { ThreatId = r.Item1.Id, Error = r.Item2.Error.GetValueOrDefault() }).ToArray();

            return new ThreatsResolved(resolvedThreatIds, resolveErrors, hasUnresolvedThreats, resolveType);
        }

        private async Task MarkThreatsResolved(Threat[] threats)
        {
            // The loaded entities are changed in place and then saved together in one
            // UpdateMultiple call.
            foreach (var threat in threats)
            {
                threat.Status = ThreatStatus.Resolved;
                threat.QuarantinePath = null;
            }

            await _threatRepository.UpdateMultiple(threats);
        }

        private static async Task<ICollection<(Threat, ResolveResult)>> ResolveThreats(IResolveStrategy strategy, IEnumerable<Threat> threats)
        {
            var results = new List<(Threat, ResolveResult)>();
            // Threats are resolved one after another, not in parallel, and the results keep the
            // input order.
            foreach (var threat in threats)
            {
                var result = await TryResolveThreat(strategy, threat);
                results.Add((threat, result));
            }

            return results;
        }

        private static async Task<ResolveResult> TryResolveThreat(IResolveStrategy strategy, Threat threat)
        {
            try
            {
                return await strategy.ResolveThreat(threat);
            }
            catch (Exception ex)
            {
                // A threat with a null Path is logged as "unknown path".
                Logger.Warn(ex, string.Format("Failed to resolve threat {0} ({1})", threat.Id, threat.Path ?? "unknown path"));
                return ResolveResult.UnknownError;
            }
        }

        private static void PrintInfo(int threatsCount)
        {
            Logger.Info(string.Format("Resolving {0} threat(s)", threatsCount));
        }

        private static void PrintInfo(ThreatsResolved resolveUpdate)
        {
            Logger.Info("Threats resolve finished."
                + string.Format(" Resolved: {0}.", resolveUpdate.SuccessfullyResolvedThreatIds.Length)
                + string.Format(" Failed: {0}.", resolveUpdate.FailedToResolveThreatErrors.Length)
                + string.Format(" Unresolved remain: {0}.", resolveUpdate.RemainsUnresolvedThreats));
        }
    }
}
