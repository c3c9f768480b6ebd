/*
 * Exposes one typed SignalR hub proxy per antivirus service area, each parameterized by a server
 * and a client hub interface pair from the antivirus contracts. Callers pick the hub by property,
 * so adding a hub means adding a property with its matching interface pair.
 */
using Calvelix.AntivirusService.Contracts.Hubs;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Hubs;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;

namespace Calvelix.Infrastructure.Antivirus
{
    public interface IAntivirusHubConnection
    {
        TypedHubProxy<ISettingsHubServer, ISettingsHubClient> SettingsHub { get; }
        
        TypedHubProxy<IEngineHubServer, IEngineHubClient> EngineHub { get; }

        TypedHubProxy<IExclusionHubServer, IExclusionHubClient> ExclusionHub { get; }
        
        TypedHubProxy<IRealtimeProtectionHubServer, IRealtimeProtectionHubClient> RealtimeProtectionHub { get; }
        
        TypedHubProxy<IScanHubServer, IScanHubClient> ScanHub { get; }
        
        TypedHubProxy<IScheduledScanHubServer, IScheduledScanHubClient> ScheduledScanHub { get; }
        
        /// <summary>
        /// ThreatHubTolerant and ThreatHub have the same type and interface pair, so the compiler
        /// cannot tell them apart; choose deliberately between these two properties.
        /// </summary>
        TypedHubProxy<IThreatHubServer, IThreatHubClient> ThreatHubTolerant { get; }
        
        TypedHubProxy<IThreatHubServer, IThreatHubClient> ThreatHub { get; }
        
        TypedHubProxy<ITrustedAppHubServer, ITrustedAppHubClient> TrustedAppHub { get; }

        TypedHubProxy<IUpdateHubServer, IUpdateHubClient> UpdaterHub { get; }

        TypedHubProxy<IWebcamProtectionHubServer, IWebcamProtectionHubClient> WebcamProtectionHub { get; }
        
        TypedHubProxy<IWscHubServer, IWscHubClient> WscHub { get; }

        TypedHubProxy<IProtectionStatusHubServer, IProtectionStatusHubClient> ProtectionStatusHub { get; }

        /// <summary>
        /// Typed as the ITypedHubProxy interface rather than the concrete TypedHubProxy class that
        /// every other property uses.
        /// </summary>
        ITypedHubProxy<IMessageBridgeHubServer, IMessageBridgeHubClient> MessageBridgeProxy { get; }
    }
}
