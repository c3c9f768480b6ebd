/*
 * Reports an unremovable threat to analytics at most once per configured interval for each threat
 * name. The last report time for each name is kept in user settings storage, and the time provider
 * decides whether UnremovableThreatReportInterval has passed since then.
 */
using Caliburn.Micro;
using NLog;
using Calvelix.AntivirusService.Contracts.Quarantine.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.Analytics;

#nullable disable
public class UnremovableThreatAnalytics : IHandle<UnremovableThreatDetected>
{
  private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
  private readonly IAnalyticsController _analyticsController;
  private readonly IUserSettingsStorage _storage;
  private readonly ITimeProvider _timeProvider;
  private readonly AntivirusAnalyticsOptions _options;

  public UnremovableThreatAnalytics(
    IAnalyticsController analyticsController,
    IUserSettingsStorage storage,
    ITimeProvider timeProvider,
    AntivirusAnalyticsOptions options)
  {
    this._analyticsController = analyticsController;
    this._storage = storage;
    this._timeProvider = timeProvider;
    this._options = options;
  }

  public async Task HandleAsync(UnremovableThreatDetected message, CancellationToken cancellationToken)
  {
    string threatName = message.Name;
    UnremovableThreat unremovableThreat = await this._storage.GetUnremovableThreat(threatName);
    // A threat with no stored record is reported at once. A stored threat is reported only if its
    // interval has passed; otherwise an info line is logged and nothing is sent.
    if (unremovableThreat != null && !this._timeProvider.IsIntervalPassed(unremovableThreat.LastTimeReported, this._options.UnremovableThreatReportInterval))
    {
      UnremovableThreatAnalytics._logger.Info($"Unremovable {threatName}" + $" threat report interval has not yet passed. Last time reported: {unremovableThreat.LastTimeReported}");
    }
    else
    {
      // The new report time is saved before the event is triggered, so if triggering throws, the
      // threat still counts as reported until the interval passes.
      await this._storage.Save(new UnremovableThreat(threatName, this._timeProvider.NowUtc()));
      await this._analyticsController.TriggerAntivirusScanStateEvent("UnremovableMalware", threatName);
    }
  }
}
