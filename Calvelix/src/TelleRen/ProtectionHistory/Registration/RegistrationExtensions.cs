/*
 * Wires the protection history feature into an Autofac container. It registers the store and the
 * item mapper as single shared instances, binds the options to the "protectionHistoryOptions"
 * configuration section, and registers the view models for the history screen, its list entries
 * and their detail panes. The public entry point hands the list-entry and detail view models to
 * two private helpers.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using TelleRen.ProtectionHistory.Mappers;
using TelleRen.ProtectionHistory.Options;
using TelleRen.ProtectionHistory.Services;
using TelleRen.ProtectionHistory.ViewModels;
using Calvelix.Common.Registration;
using Calvelix.Utilities;

namespace TelleRen.ProtectionHistory.Registration
{
    public static class RegistrationExtensions
    {
        public static void RegisterProtectionHistory(this ContainerBuilder builder, IConfiguration configuration)
        {
            // SingleInstance means every consumer shares one store, and so one item cache and one
            // mode. Because the store is exposed only as IProtectionHistoryStore, the container
            // resolves it through that interface and not through its concrete type or its IHandle
            // interfaces.
            builder.RegisterType<ProtectionHistoryStore>().As<IProtectionHistoryStore>().SingleInstance();
            // AsImplementedInterfaces exposes the mapper under each interface it implements,
            // including the IProtectionHistoryItemMapper that the store's constructor takes.
            builder.RegisterType<ProtectionHistoryItemMapper>().AsImplementedInterfaces().SingleInstance();

            // The section key has to match the configuration exactly, or the options will not pick
            // up the configured page sizes and capacities.
            builder.RegisterOptions<ProtectionHistoryOptions>(configuration, "protectionHistoryOptions");

            // Its statistics panel is activated and deactivated with it.
            builder.RegisterViewModel<ProtectionHistoryViewModel>();
            builder.RegisterProtectionHistoryItemViewModels();
            builder.RegisterProtectionHistoryItemDetailsViewModels();
        }

        /// <summary>
        /// There is one registration for each kind of history entry that the list can show, twelve
        /// in all.
        /// </summary>
        private static void RegisterProtectionHistoryItemViewModels(this ContainerBuilder builder)
        {
            builder.RegisterViewModel<AntivirusInstalledHistoryItemViewModel>();
            builder.RegisterViewModel<AntivirusRepairedHistoryItemViewModel>();
            builder.RegisterViewModel<RealtimeProtectionStatusChangedHistoryItemViewModel>();
            builder.RegisterViewModel<NetProtectionStatusChangedHistoryItemViewModel>();
            builder.RegisterViewModel<MaliciousAddressBlockedHistoryItemViewModel>();
            builder.RegisterViewModel<MaliciousDownloadBlockedHistoryItemViewModel>();
            builder.RegisterViewModel<ScanCompletedHistoryItemViewModel>();
            builder.RegisterViewModel<ScheduledScanStatusChangedHistoryItemViewModel>();
            builder.RegisterViewModel<ThreatFoundHistoryItemViewModel>();
            builder.RegisterViewModel<UpdateCompletedHistoryItemViewModel>();
            builder.RegisterViewModel<WebcamAccessBlockedHistoryItemViewModel>();
            builder.RegisterViewModel<WebcamProtectionStatusChangedHistoryItemViewModel>();
        }

        /// <summary>
        /// Only nine of the twelve entry kinds get a detail view model here; the address-blocked,
        /// download-blocked and webcam-access-blocked entries have none.
        /// </summary>
        private static void RegisterProtectionHistoryItemDetailsViewModels(this ContainerBuilder builder)
        {
            builder.RegisterViewModel<RealtimeProtectionStatusChangedHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<NetProtectionStatusChangedHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<WebcamProtectionStatusChangedHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<ScheduledScanStatusChangedHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<ScanCompletedHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<ThreatFoundHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<UpdateCompletedHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<AntivirusInstalledHistoryItemDetailsViewModel>();
            builder.RegisterViewModel<AntivirusRepairedHistoryItemDetailsViewModel>();
        }
    }
}
