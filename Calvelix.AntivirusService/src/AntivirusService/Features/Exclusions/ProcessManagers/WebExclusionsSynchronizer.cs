/*
 * Keeps the antivirus engine's excluded URL and address lists in line with the web exclusions
 * stored in the repository. The instance subscribes itself to the event aggregator when it is
 * built. When the engine connects it syncs only if net protection is already initialized;
 * otherwise it waits for the initialization-completed event, which always syncs. Each sync reads
 * the stored exclusions once, splits them into URL and non-URL entries, and diffs each group
 * against the engine's current list. It adds missing entries before removing extra ones, and a
 * failure on a single entry is logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using TelleRen.Core.Contracts.Exclusions;
using TelleRen.Core.Contracts.NetProtection.Mappers;
using TelleRen.Persistence.Contracts.Exclusions;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.AntivirusService.Features.NetProtection.Queries;
using Calvelix.AntivirusService.Features.Exclusions.Mappers;
using Calvelix.Messaging;
using MediatR;
using WebExclusion = TelleRen.Persistence.Contracts.Exclusions.WebExclusion;
using WebExclusionType = TelleRen.Persistence.Contracts.Exclusions.WebExclusionType;

namespace Calvelix.AntivirusService.Features.Exclusions.ProcessManagers {
  public class WebExclusionsSynchronizer : IHandle<AntivirusEngineConnected>, IHandle<NetProtectionInitializationCompleted> {
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IExclusionConfigurator _exclusionConfigurator;
    private readonly IWebExclusionRepository _webExclusionRepository;
    private readonly ISender _requestSender;

    public WebExclusionsSynchronizer(IEventAggregator eventAggregator, IWebExclusionRepository webExclusionRepository, IExclusionConfigurator exclusionConfigurator, ISender requestSender) {
      _webExclusionRepository = webExclusionRepository;
      _exclusionConfigurator = exclusionConfigurator;
      _requestSender = requestSender;

      // Subscription happens in the constructor, so an instance only receives events published
      // after it is created.
      eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken) {
      // When net protection is not initialized yet, this handler does nothing and the sync happens
      // once NetProtectionInitializationCompleted arrives.
      var isInitializationRequired = await IsInitializationRequired();
      if (isInitializationRequired) {
        return;
      }

      await Synchronize();
    }

    public async Task HandleAsync(NetProtectionInitializationCompleted message, CancellationToken cancellationToken) {
      await Synchronize();
    }

    private async Task Synchronize() {
      // Both passes receive the result of this single repository read.
      var currentExclusions = await _webExclusionRepository.GetExclusions();

      await SynchronizeUrlExclusions(currentExclusions);

      await SynchronizeDomainExclusions(currentExclusions);
    }

    private async Task<bool> IsInitializationRequired() {
      var isInitialized = await _requestSender.Send(new IsNetProtectionInitializedQuery());
      return !isInitialized;
    }

    private async Task SynchronizeUrlExclusions(IEnumerable<WebExclusion> exclusions) {
      // The stored type is mapped to the contract enum so IsUrlExclusion can be called on it; an
      // unmapped type throws here, outside the per-entry catches, and aborts the whole sync.
      var urlExclusions = exclusions.Where(e => WebExclusionModelMapper.ToExternal(e.Type).IsUrlExclusion()).Select(e => e.Url).ToArray();
      var currentUrlExclusions = await _exclusionConfigurator.GetExcludedUrls();
      await Synchronize(urlExclusions, currentUrlExclusions, _exclusionConfigurator.RemoveExcludedUrl, _exclusionConfigurator.AddExcludedUrl);
    }

    private async Task SynchronizeDomainExclusions(IEnumerable<WebExclusion> exclusions) {
      // Subdomain entries are sent to the engine in their ToAllSubdomain form, so the engine's
      // list is compared against that form rather than the bare domain.
      var domainExclusions = exclusions.Where(e => !WebExclusionModelMapper.ToExternal(e.Type).IsUrlExclusion()).Select(e => e.Type == WebExclusionType.Subdomain ? e.Domain.ToAllSubdomain() : e.Domain).ToArray();
      // Every stored entry not classed as a URL, whatever its type, is compared against the
      // engine's address list.
      var currentDomainExclusions = await _exclusionConfigurator.GetExcludedAddresses();
      await Synchronize(domainExclusions, currentDomainExclusions, _exclusionConfigurator.RemoveExcludedAddress, _exclusionConfigurator.AddExcludedAddress);
    }

    private static async Task Synchronize(string[] exclusions, string[] currentExclusions, ExclusionAction removeExclusion, ExclusionAction addExclusion) {
      // Except uses default string equality, which is ordinal and case-sensitive, and drops
      // duplicates. For example, stored [a, b] against engine [b, c] gives added [a] and removed
      // [c], and b is left alone; "A.com" and "a.com" would count as different entries.
      var addedUrls = exclusions.Except(currentExclusions).ToArray();
      var removedUrls = currentExclusions.Except(exclusions).ToArray();

      // Additions run before removals, and each call is awaited in turn, so the engine gets one
      // request at a time.
      await TryAddExclusions(addedUrls, addExclusion);
      await TryRemoveExclusions(removedUrls, removeExclusion);
    }

    private static async Task TryAddExclusions(IEnumerable<string> addedUrls, ExclusionAction addExclusion) {
      foreach (var addedUrl in addedUrls) {
        try {
          await addExclusion(addedUrl);
        } catch (Exception e) {
          _logger.Error($"Failed to add exclusion {addedUrl} {e.Message}");
        }
      }
    }

    private static async Task TryRemoveExclusions(IEnumerable<string> removedUrls, ExclusionAction removeExclusion) {
      foreach (var removedUrl in removedUrls) {
        try {
          await removeExclusion(removedUrl);
        } catch (Exception e) {
          _logger.Error($"Failed to remove exclusion {removedUrl} {e.Message}");
        }
      }
    }

    /// <summary>
    /// This signature fits the configurator's add and remove methods for both URLs and addresses,
    /// so one diff routine serves both lists.
    /// </summary>
    private delegate Task ExclusionAction(string exclusion);
  }
}
