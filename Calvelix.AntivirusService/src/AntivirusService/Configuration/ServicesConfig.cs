/*
 * Registers the service's server-side components on the web application builder. These are the
 * MediatR handlers from this assembly, the AntivirusServiceStartup hosted service, SignalR and the
 * feature hubs. SignalR is set up with a client timeout, two hub filters and a decrypting JSON
 * protocol. The timeout comes from the SignalRConnectionOptions configuration section, and whether
 * detailed errors are sent depends on the environment.
 */
using Autofac;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Calvelix.AntivirusService.Connection.Filters;
using Calvelix.AntivirusService.Features.Diagnostics.Hubs;
using Calvelix.AntivirusService.Features.Exclusions.Hubs;
using Calvelix.AntivirusService.Features.ExternalDevices.Hubs;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Hubs;
using Calvelix.AntivirusService.Features.License.Hubs;
using Calvelix.AntivirusService.Features.Localization.Hubs;
using Calvelix.AntivirusService.Features.NetProtection.Hubs;
using Calvelix.AntivirusService.Features.ProtectionHistory.Hubs;
using Calvelix.AntivirusService.Features.ProtectionStatistics.Hubs;
using Calvelix.AntivirusService.Features.ProtectionStatus.Hubs;
using Calvelix.AntivirusService.Features.Quarantine.Hubs;
using Calvelix.AntivirusService.Features.RealtimeProtection.Hubs;
using Calvelix.AntivirusService.Features.Scanning.Hubs;
using Calvelix.AntivirusService.Features.ScheduledScans.Hubs;
using Calvelix.AntivirusService.Features.Settings.Hubs;
using Calvelix.AntivirusService.Features.Setup.Hubs;
using Calvelix.AntivirusService.Features.Update.Hubs;
using Calvelix.AntivirusService.Features.WebcamProtection.Hubs;
using Calvelix.AntivirusService.HostingEnvironment;
using Calvelix.Communication.Internal.Server.SignalR.Extensions;
using Calvelix.Communication.Internal.Server.SignalR.Options;
using Calvelix.Utilities.Environments;

namespace Calvelix.AntivirusService.Configuration;

public static class ServicesConfig
{
    public static WebApplicationBuilder ConfigureServices(this WebApplicationBuilder builder, IConfiguration configuration, EnvironmentNameProvider environmentNameProvider)
    {
        // The SignalRConnectionOptions section must be present. Get returns null for a missing
        // section, and the SignalR options callback would then fail when it reads
        // ClientConnectionTimeout.
        var connectionOptions = configuration.GetSection("SignalRConnectionOptions").Get<ConnectionOptions>()!;

        // Scanning the assembly that holds ServicesConfig picks up the MediatR handlers defined in
        // this project.
        builder.Services.AddMediatR(config => config.RegisterServicesFromAssembly(typeof(ServicesConfig).Assembly));
        builder.Services.AddHostedService<AntivirusServiceStartup>();

        builder.Services
            .AddSignalR(o =>
            {
                // A client is dropped if nothing reaches the server from it within this interval.
                o.ClientTimeoutInterval = connectionOptions.ClientConnectionTimeout;
                // Detailed hub errors are sent to clients only when the environment is not
                // Release.
                o.EnableDetailedErrors = !environmentNameProvider.IsRelease;
                // Global hub filters run in the order they are added, so AuthenticationFilter runs
                // before ConnectionNotificationFilter.
                o.AddFilter<AuthenticationFilter>();
                o.AddFilter<ConnectionNotificationFilter>();
            })
            .AddDecryptionJsonProtocol();

        builder.Services
            .AddHubs(r =>
            {
                // Each hub is registered under its class name through nameof, so renaming a hub
                // class also changes the name it is registered under.
                r
                    .AddHub<ScanHub>(nameof(ScanHub))
                    .AddHub<SettingsHub>(nameof(SettingsHub))
                    .AddHub<TrustedAppHub>(nameof(TrustedAppHub))
                    .AddHub<WebcamProtectionHub>(nameof(WebcamProtectionHub))
                    .AddHub<ProtectionStatusHub>(nameof(ProtectionStatusHub))
                    .AddHub<ProtectionStatisticsHub>(nameof(ProtectionStatisticsHub))
                    .AddHub<ExclusionHub>(nameof(ExclusionHub))
                    .AddHub<RealtimeProtectionHub>(nameof(RealtimeProtectionHub))
                    .AddHub<ScheduledScanHub>(nameof(ScheduledScanHub))
                    .AddHub<ThreatHub>(nameof(ThreatHub))
                    .AddHub<UpdateHub>(nameof(UpdateHub))
                    .AddHub<SetupHub>(nameof(SetupHub))
                    .AddHub<FeatureHub>(nameof(FeatureHub))
                    .AddHub<LocalizationHub>(nameof(LocalizationHub))
                    .AddHub<NetProtectionHub>(nameof(NetProtectionHub))
                    .AddHub<LicenseHub>(nameof(LicenseHub))
                    .AddHub<ExternalDeviceHub>(nameof(ExternalDeviceHub))
                    .AddHub<ProtectionHistoryHub>(nameof(ProtectionHistoryHub))
                    .AddHub<DiagnosticsHub>(nameof(DiagnosticsHub));
            });

        return builder;
    }
}
