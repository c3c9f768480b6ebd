/*
 * Answers GetFeatureStatusInfoQuery with one flat map from feature name to enabled flag. Antivirus
 * statuses come from the antivirus diagnostics client, VPN statuses from the diagnostics client,
 * and a single "Bypasser" entry from the split tunneling settings. The three are gathered one
 * after another, not in parallel, and then merged.
 */
using Calvelix.Common.FeatureStatusDiagnostics.Queries;
using Calvelix.Utilities;
using MediatR;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace Calvelix.Common.FeatureStatusDiagnostics.Queries.Handlers;

public class FeatureStatusQueriesHandler : IRequestHandler<GetFeatureStatusInfoQuery, Dictionary<string, bool>>
{
    private readonly IAntivirusDiagnosticsClient _antivirusDiagnosticsClient;
    private readonly IDiagnosticsClient _diagnosticsClient;
    private readonly ISplitTunnelingStorage _splitTunnelingStorage;


    public FeatureStatusQueriesHandler(IAntivirusDiagnosticsClient antivirusDiagnosticsClient, IDiagnosticsClient diagnosticsClient, ISplitTunnelingStorage splitTunnelingStorage)
    {
        _antivirusDiagnosticsClient = antivirusDiagnosticsClient;
        _diagnosticsClient = diagnosticsClient;
        _splitTunnelingStorage = splitTunnelingStorage;
    }

    public async Task<Dictionary<string, bool>> Handle(GetFeatureStatusInfoQuery request, CancellationToken cancellationToken)
    {
        return await GetFeatureStatuses();
    }
        
    
    private async Task<Dictionary<string, bool>> GetFeatureStatuses()
    {
        Dictionary<string, bool> avFeatureStatus = await GetAntivirusFeatureStatus();
        Dictionary<string, bool> vpnFeatureStatus = await GetVpnFeatureStatus();
        bool isBypasserEnabled = await IsBypasserEnabled();
            
        // Keys must be distinct across the sources: ToDictionary throws ArgumentException if
        // antivirus and VPN share a feature name, or if either already holds "Bypasser".
        return avFeatureStatus.Concat(vpnFeatureStatus).Append(new KeyValuePair<string, bool>("Bypasser", isBypasserEnabled)).ToDictionary(pair => pair.Key, pair => pair.Value);

    }

    /// <summary>
    /// True when app, reverse app or IP split tunneling is on. A later setting is read only while
    /// the result is still false; for example, app off and reverse app on returns true without
    /// reading the IP setting.
    /// </summary>
    private async Task<bool> IsBypasserEnabled()
    {
        bool isAppSplitTunnelingEnabled = await _splitTunnelingStorage.GetAppSplitTunnelingEnabled();

        if (!isAppSplitTunnelingEnabled)
        {
            isAppSplitTunnelingEnabled = await _splitTunnelingStorage.GetReverseAppSplitTunnelingEnabled();
        }

        // From here this variable holds the combined result, not only the IP setting.
        bool isIpSplitTunnelingEnabled = isAppSplitTunnelingEnabled;
            
        if (!isIpSplitTunnelingEnabled)
        {
            isIpSplitTunnelingEnabled = await _splitTunnelingStorage.GetIpSplitTunnelingEnabled();    
        }

        return isIpSplitTunnelingEnabled;
    }

    private async Task<Dictionary<string, bool>> GetAntivirusFeatureStatus()
    {
        AntivirusService.Contracts.Diagnostics.Models.FeatureStatus avFeatureStatus = (await _antivirusDiagnosticsClient.GetFeatureStatus()).GetValueOrDefault();

        // A null status or an empty Features map gives a new empty dictionary, so the merge never
        // receives null.
        if (avFeatureStatus == null || avFeatureStatus.Features.Count == 0)
        {
            return [];
        }

        return avFeatureStatus.Features;
    }

    private async Task<Dictionary<string, bool>> GetVpnFeatureStatus()
    {
        ServiceContracts.Diagnostics.Models.FeatureStatus vpnFeatureStatus = (await _diagnosticsClient.GetFeatureStatus()).GetValueOrDefault();
            
        // Same rule as the antivirus lookup: a null status or no features yields an empty
        // dictionary.
        if (vpnFeatureStatus == null || vpnFeatureStatus.Features.Count == 0)
        {
            return [];
        }
        
        return vpnFeatureStatus.Features;
    }
}
