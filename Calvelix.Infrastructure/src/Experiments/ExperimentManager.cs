/*
 * Fetches experiments through PrepareExperiments at three points: on a one-day timer started for a
 * user, right after log-in with its own timeout, and when the network comes back after a
 * reconnect, unless the memory cache still holds the fetch-date key. Fetched API variants are
 * mapped to domain Experiment objects. Entries from configuration then replace fetched ones of the
 * same name, and configured names that match nothing are logged as errors. The local network
 * experiment's variant letter is turned into three malicious-network detection settings and
 * written to settings storage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Caching.Memory;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.API.Clients;
using Calvelix.API.Models.Experiments;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Cache;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Experiments;

public partial class ExperimentManager : IExperimentManager, IHandle<NetworkAvailabilityChanged>
{
    /// <summary>
    /// Only the presence of this key in the memory cache matters here; while it is present,
    /// reconnect events do not trigger a fetch.
    /// </summary>
    private const string CacheKey = "experimentFetchDate";

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Period handed to the fetch timer, so timer-driven fetches run at most once per day.
    /// </summary>
    private readonly TimeSpan _expirationInterval = TimeSpan.FromDays(1);

    private readonly IAnalyticsController _analytics;
    private readonly ITimerObsolete _fetchTimer;
    private readonly IExperimentClient _experimentClient;
    private readonly SettingsStorage _settingsStorage;
    private readonly IMemoryCache<ExperimentManager> _memoryCache;
    private readonly ITimeProvider _timeProvider;
    private readonly ExperimentOptions _experimentOptions;
    /// <summary>
    /// Experiments from configuration; each one replaces any fetched experiment with the same name.
    /// </summary>
    private readonly IReadOnlyList<Experiment> _experimentsToOverride;

    public ExperimentManager(ConcreteExperimentsOptions concreteExperimentsOptions, IExperimentClient experimentClient,
        SettingsStorage settingsStorage, IAnalyticsController analytics, ITimerObsolete fetchTimer,
        IMemoryCache<ExperimentManager> memoryCache, ITimeProvider timeProvider, ExperimentOptions experimentOptions )
    {
        _experimentsToOverride = concreteExperimentsOptions.ExperimentsToOverride;
        _experimentClient = experimentClient;
        _settingsStorage = settingsStorage;
        _analytics = analytics;
        _fetchTimer = fetchTimer;
        _memoryCache = memoryCache;
        _timeProvider = timeProvider;
        _experimentOptions = experimentOptions;
    }

    public void StartPreparingExperiments(string userId)
    {
        // The callback captures userId, so every timer-driven fetch is for the user given here and
        // uses the regular timeout rather than the after-log-in one.
        _fetchTimer.Start(_expirationInterval,
            () => PrepareExperiments(_experimentOptions.RetrieveExperimentTimeout, userId));
    }

    public async Task PrepareExperimentsAfterLogIn(string userId)
    {
        await PrepareExperiments(_experimentOptions.RetrieveExperimentAfterLogInTimeout, userId);
    }

    public async Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // The cached value is discarded; a hit alone is enough to skip the fetch.
        var cachedDate = _memoryCache.TryGetValue(CacheKey, out var _);
        if (cachedDate)
        {
            return;
        }

        // Both flags must be set, so a first-time availability event that is not a reconnect does
        // nothing, and losing the network never fetches.
        if (message.IsAvailable && message.IsReconnect)
        {
            await PrepareExperiments(_experimentOptions.RetrieveExperimentTimeout);
        }
    }

    private static List<Experiment> Map(IEnumerable<ExperimentVariant> variants) => variants.Select(Map).ToList();

    /// <summary>
    /// Copies name, variant and config one to one, with no validation or defaulting.
    /// </summary>
    private static Experiment Map(ExperimentVariant experimentVariant) => new()
    {
        ExperimentName = experimentVariant.ExperimentName,
        Variant = experimentVariant.Variant,
        Config = experimentVariant.Config,
    };

    /// <summary>
    /// Keeps the fetched order and swaps in the whole configured object, including its Config.
    /// Example: fetched [X:a, Y:b] with config [Y:c, Z:d] gives [X:a, Y:c], and Z is logged as
    /// invalid. If configuration holds two entries with the same name, only the first is used.
    /// </summary>
    private List<Experiment> OverrideExperimentsFromConfig(List<Experiment> experiments)
    {
        LogExperimentsFromConfigThatDoNotExist(experiments);

        var validExperiments = new List<Experiment>();
        foreach (var originalExperiment in experiments)
        {
            var experimentFromConfig = _experimentsToOverride.FirstOrDefault(x => x.ExperimentName == originalExperiment.ExperimentName);
            if (experimentFromConfig == null)
            {
                validExperiments.Add(originalExperiment);
            }
            else
            {
                _logger.Info($"Overriding experiment [{originalExperiment.ExperimentName}] " +
                              $"to [{experimentFromConfig.Variant}]");
                validExperiments.Add(experimentFromConfig);
            }
        }
        return validExperiments;
    }

    /// <summary>
    /// A configured entry counts as missing when its name differs from every fetched name; with an
    /// empty fetched list, every configured entry is logged.
    /// </summary>
    private void LogExperimentsFromConfigThatDoNotExist(List<Experiment> validExperiments)
    {
        var experimentsToOverrideFromConfig = _experimentsToOverride
            .Where(configExperiment => validExperiments.All(e => configExperiment.ExperimentName != e.ExperimentName));

        foreach (var configExperiment in experimentsToOverrideFromConfig)
        {
            _logger.Error("Experiment [" + configExperiment.ExperimentName + "] from configuration is not valid");
        }
    }

    /// <summary>
    /// Does nothing when the list has no local network experiment, so the stored settings stay
    /// unchanged.
    /// </summary>
    private async Task HandleLocalNetExperiment(List<Experiment> newExperiments)
    {
        var localNetExperiment = newExperiments.GetLocalNetExperiment();
        if (localNetExperiment == null)
        {
            return;
        }
        // The variant is lowercased with the invariant culture, so "B" and "b" both give (true,
        // true, true). Any letter outside a–d throws ExperimentException before the settings are
        // written.
        var (enabled, autoConnect, enabledUnsecured) = localNetExperiment.Variant.ToLower(CultureInfo.InvariantCulture) switch
        {
            "a" => (Enabled: false, AutoConnect: true, EnabledUnsecured: true),
            "b" => (Enabled: true, AutoConnect: true, EnabledUnsecured: true),
            "c" => (Enabled: false, AutoConnect: false, EnabledUnsecured: true),
            "d" => (Enabled: true, AutoConnect: true, EnabledUnsecured: false),
            _ => throw new ExperimentException("Can't find local net predefined experiment variant"),
        };
        // The tuple elements are passed in the same order they were declared: enabled,
        // auto-connect, enabled for unsecured networks.
        await _settingsStorage.UpdateMaliciousNetworkDetectionSettings(enabled, autoConnect, enabledUnsecured);
    }
}
