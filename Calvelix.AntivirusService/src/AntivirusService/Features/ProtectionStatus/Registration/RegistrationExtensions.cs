/*
 * Registers the protection status feature in an Autofac container: the updater is registered under
 * each interface it implements, the hub and the notification manager under their own types, all
 * three as single instances, and options are bound from the "ProtectionStatus" configuration
 * section.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.AntivirusService.Features.ProtectionStatus.Hubs;
using Calvelix.AntivirusService.Features.ProtectionStatus.Managers;
using Calvelix.AntivirusService.Features.ProtectionStatus.Options;
using Calvelix.AntivirusService.Features.ProtectionStatus.Updaters;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Registration;

public static class RegistrationExtensions
{
	public static void RegisterProtectionStatus(this ContainerBuilder builder, IConfiguration configuration)
	{
		// A single instance matters here because the updater keeps its in-progress state between
		// calls, so every consumer sees the same state.
		builder.RegisterType<ProtectionStatusUpdater>()
			.AsImplementedInterfaces()
			.SingleInstance();
		builder.RegisterOptions<ProtectionStatusOptions>(configuration, "ProtectionStatus");

		builder.RegisterType<ProtectionStatusHub>()
			.AsSelf()
			.SingleInstance();

		builder.RegisterType<ProtectionStatusNotificationManager>()
			.AsSelf()
			.SingleInstance();
	}
}
