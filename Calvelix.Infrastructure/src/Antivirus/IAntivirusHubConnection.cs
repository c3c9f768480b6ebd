/*
 * Gives access to the antivirus service through its SignalR hubs, with one proxy per feature area
 * such as setup, scanning, threats, licensing and diagnostics. Each property pairs a feature's
 * HubServer contract with its HubClient contract. All properties are get-only, so consumers take
 * the existing proxies from the connection rather than creating or replacing them. Nineteen
 * properties use ResultHubProxy, and the message bridge uses a different proxy type.
 */
using Calvelix.AntivirusService.Contracts.ExternalDevices.Hubs;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Hubs;
using Calvelix.AntivirusService.Contracts.Messaging.Hubs;
using Calvelix.AntivirusService.Contracts.NetProtection.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Hubs;
using Calvelix.AntivirusService.Contracts.Setup.Hubs;
using Calvelix.AntivirusService.Contracts.Settings.Hubs;
using Calvelix.AntivirusService.Contracts.Exclusions.Hubs;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Hubs;
using Calvelix.AntivirusService.Contracts.License.Hubs;
using Calvelix.AntivirusService.Contracts.Localization.Hubs;
using Calvelix.AntivirusService.Contracts.Scanning.Hubs;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs;
using Calvelix.AntivirusService.Contracts.Threats.Hubs;
using Calvelix.AntivirusService.Contracts.TrustedApps.Hubs;
using Calvelix.AntivirusService.Contracts.Update.Hubs;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Hubs;
using Calvelix.AntivirusService.Contracts.Diagnostics.Hubs;
using IProtectionStatusHubClient = Calvelix.AntivirusService.Contracts.Hubs.IProtectionStatusHubClient;
using IRealtimeProtectionHubClient = Calvelix.AntivirusService.Contracts.Hubs.IRealtimeProtectionHubClient;

namespace Calvelix.Infrastructure.Antivirus;

public interface IAntivirusHubConnection
{
    /// <summary>
    /// Most property names follow their feature area, but some differ from their contracts, for
    /// example UpdaterHub for the update hub and ThreatHubTolerant for the threat hub. Search by
    /// contract type when locating a hub.
    /// </summary>
    public ResultHubProxy<ISetupHubServer, ISetupHubClient> SetupHub { get; }
    public ResultHubProxy<ISettingsHubServer, ISettingsHubClient> SettingsHub { get; }
    public ResultHubProxy<IExclusionHubServer, IExclusionHubClient> ExclusionHub { get; }
    /// <summary>
    /// The alias at the top ties IRealtimeProtectionHubClient to the Contracts.Hubs namespace, so
    /// this pairing uses that type rather than any type of the same name in the imported feature
    /// namespaces. ProtectionStatusHub is tied the same way.
    /// </summary>
    public ResultHubProxy<IRealtimeProtectionHubServer, IRealtimeProtectionHubClient> RealtimeProtectionHub { get; }
    public ResultHubProxy<IScanHubServer, IScanHubClient> ScanHub { get; }
    public ResultHubProxy<IScheduledScanHubServer, IScheduledScanHubClient> ScheduledScanHub { get; }
    public ResultHubProxy<IThreatHubServer, IThreatHubClient> ThreatHubTolerant { get; }
    public ResultHubProxy<ITrustedAppHubServer, ITrustedAppHubClient> TrustedAppHub { get; }
    public ResultHubProxy<IUpdateHubServer, IUpdateHubClient> UpdaterHub { get; }
    public ResultHubProxy<IWebcamProtectionHubServer, IWebcamProtectionHubClient> WebcamProtectionHub { get; }
    public ResultHubProxy<IProtectionStatusHubServer, IProtectionStatusHubClient> ProtectionStatusHub { get; }
    public ResultHubProxy<IProtectionStatisticsHubServer, Clients.IProtectionStatisticsClient> ProtectionStatisticsHub { get; }
    public ResultHubProxy<IFeatureHubServer, IFeatureHubClient> FeatureHub { get; }
    public ResultHubProxy<ILocalizationHubSever, ILocalizationHubClient> LocalizationHub { get; }
    public ResultHubProxy<ILicenseHubServer, ILicenseHubClient> LicenseHub { get; }
    public ResultHubProxy<INetProtectionHubServer, INetProtectionHubClient> NetProtectionHub { get; }
    public ResultHubProxy<IExternalDevicesHubServer, IExternalDevicesHubClient> ExternalDeviceHub { get; }
    public ResultHubProxy<IProtectionHistoryHubServer, IProtectionHistoryHubClient> ProtectionHistoryHub { get; }
    public ResultHubProxy<IDiagnosticsHubServer, IDiagnosticsHubClient> DiagnosticsHub { get; }
    /// <summary>
    /// This is the only property typed as ITypedHubProxy instead of ResultHubProxy.
    /// </summary>
    public ITypedHubProxy<IMessageBridgeHubServer, IMessageBridgeHubClient> MessageBridgeProxy { get; }
}
