/*
 * Registers both auto-connect managers in Autofac as single shared instances, resolvable by their
 * concrete type, and returns the builder for chaining.
 */
using Autofac;
using Calvelix.VPN.AutoConnect.Managers;

namespace Calvelix.VPN.AutoConnect.Registration
{
	public static class RegistrationExtensions
	{
		public static ContainerBuilder RegisterAutoConnect(this ContainerBuilder builder)
		{
			builder
				.RegisterType<AutoConnectNotificationManager>()
				.AsSelf()
				.SingleInstance();
			
			builder
				.RegisterType<AutoConnectAnalyticsManager>()
				.AsSelf()
				.SingleInstance();
			
			return builder;
		}
	}
}
