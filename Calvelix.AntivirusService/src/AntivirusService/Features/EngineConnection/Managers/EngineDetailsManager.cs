/*
 * Keeps a stored record of the engine, EPP and VDF versions together with the time the record was
 * written. When the engine connects, the record is rewritten if no report time is stored or the
 * configured report interval has passed. After a successful update, it is rewritten only if the
 * engine or EPP version differs from the stored one. Every write takes fresh versions from the
 * product information provider and stamps LastReportTime with the current UTC time. An
 * update-driven write therefore also restarts the connection report interval.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Common;
using TelleRen.Persistence.Contracts.Common;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.EngineConnection.Options;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public class EngineDetailsManager
    : IHandle<UpdateCompleted>,
        IHandle<AntivirusEngineConnected>
{
    private readonly IProductInformationProvider _provider;
    private readonly IEppEngineVersionDetailsRepository _eppEngineVersionDetailsRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly AntivirusEngineAnalyticsOptions _options;

    public EngineDetailsManager(
        IProductInformationProvider provider,
        IEventAggregator eventAggregator,
        IEppEngineVersionDetailsRepository eppEngineVersionDetailsRepository,
        ITimeProvider timeProvider,
        AntivirusEngineAnalyticsOptions options)
    {
        _provider = provider;
        _eppEngineVersionDetailsRepository = eppEngineVersionDetailsRepository;
        _timeProvider = timeProvider;
        _options = options;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
    {
        // The interval is checked first, so versions are fetched only when a write will follow.
        bool shouldReport = await HasReportIntervalPassed();

        if (!shouldReport)
        {
            return;
        }

        (Version engineVersion, Version eppVersion, Version vdfVersion) = await FetchVersions();

        await StoreEngineDetails(engineVersion, eppVersion, vdfVersion);
    }

    public async Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        (Version engineVersion, Version eppVersion, Version vdfVersion) = await FetchVersions();

        bool wasUpdaterSuccessful = message.Result == UpdaterResult.Success;

        // Because of the short-circuit, the stored record is read for comparison only when the
        // update succeeded.
        if (!wasUpdaterSuccessful || !await AreEngineVersionsDifferent(engineVersion, eppVersion))
        {
            return;
        }

        await StoreEngineDetails(engineVersion, eppVersion, vdfVersion);
    }

    private async Task<bool> AreEngineVersionsDifferent(Version engineVersion, Version eppVersion)
    {
        var details = await _eppEngineVersionDetailsRepository.GetEppEngineVersionDetails();

        if (details?.EngineVersion is null || details.EppVersion is null)
        {
            // No stored details (no row, or the empty row the repository creates on first read)
            // counts as changed, so the first successful update always stores.
            return true;
        }

        // The VDF version is not compared, so a change only in VDF does not trigger a write after
        // an update. Version equality compares all four components, including undefined ones. The
        // stored strings come from Version.ToString, so a value that was stored and parsed back
        // compares equal to itself; for example, stored "2.5.1" and a fetched 2.5.1 do not count
        // as a change.
        var eppVersionChanged = eppVersion != Version.Parse(details.EppVersion);

        return eppVersionChanged || engineVersion != Version.Parse(details.EngineVersion);
    }

    private async Task StoreEngineDetails(Version engineVersion, Version eppVersion, Version vdfVersion)
    {
        // Each write replaces the whole record with the fresh versions and the current time.
        await _eppEngineVersionDetailsRepository.SetEppEngineVersionDetails(new EppEngineVersionDetails
        {
            EngineVersion = engineVersion.ToString(),
            EppVersion = eppVersion.ToString(),
            VdfVersion = vdfVersion.ToString(),
            LastReportTime = _timeProvider.NowUtc(),
        });
    }

    private async Task<(Version engineVersion, Version eppVersion, Version vdfVersion)> FetchVersions()
    {
        var engineVersion = await _provider.GetEngineVersion();
        var eppVersion = await _provider.GetEppVersion();
        var vdfVersion = await _provider.GetVdfVersion();
        return (engineVersion, eppVersion, vdfVersion);
    }

    private async Task<bool> HasReportIntervalPassed()
    {
        var lastReportTime = await _eppEngineVersionDetailsRepository.GetLastEngineReportTime();

        // With no stored report time, the method reports straight away. Otherwise,
        // Time.IsIntervalPassed decides by comparing the stored time and the current time against
        // SuccessfulEngineConnectionReportInterval.
        return lastReportTime == null || Time.IsIntervalPassed(_timeProvider, lastReportTime.Value, _options.SuccessfulEngineConnectionReportInterval);
    }
}
