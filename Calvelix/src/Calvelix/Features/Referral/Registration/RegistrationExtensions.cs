/*
 * Wires the referral feature into an Autofac container. Options come from configuration, and
 * repositories are bound to the named settings database. The main data repository is wrapped in a
 * caching decorator. The analytics controller, the three managers and the referral view models are
 * registered as well. Callers chain RegisterReferral on their builder, and it returns the same
 * builder.
 */
using Autofac;
using Autofac.Core;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Features.Referral.Managers;
using Calvelix.Features.Referral.Options;
using Calvelix.Features.Referral.ViewModels;
using Calvelix.Persistence.Contracts.Referral;
using Calvelix.Persistence.LiteDb.Repositories.Referral;
using Calvelix.Common.Registration;
using Calvelix.Notifications.EngagementNotifications.ViewModels;
using Calvelix.Utilities;
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities.Cache;
using LiteDB;

namespace Calvelix.Features.Referral.Registration
{
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Returns the builder it was given so registrations can be chained; the decorator in
        /// RegisterPersistence resolves ReferralOptions, so that type must be resolvable from this
        /// container.
        /// </summary>
        public static ContainerBuilder RegisterReferral(this ContainerBuilder builder, IConfiguration configuration)
        {
            builder.RegisterOptions<ReferralOptions>(configuration, "ReferralOptions");

            RegisterPersistence(builder);

            builder.RegisterType<ReferralAnalyticsController>().AsImplementedInterfaces().SingleInstance();

            // These managers are registered only as their concrete classes, not as interfaces, and
            // each is shared as one instance per container.
            builder.RegisterType<ReferralInfoRefreshManager>().SingleInstance();
            builder.RegisterType<ReferralSettingsBannerManager>().SingleInstance();
            builder.RegisterType<ReferralNotificationManager>().SingleInstance();

            builder.RegisterViewModel<ReferralSettingsButtonLegacyViewModel>();
            builder.RegisterViewModel<ReferralSettingsButtonViewModel>();
            builder.RegisterViewModel<LegacyReferralViewModel>();
            builder.RegisterViewModel<ReferralWithSocialsViewModel>();
            builder.RegisterViewModel<ReferralSettingsBannerViewModel>();
            builder.RegisterViewModel<ReferralProgramInvitationViewModel>();
            builder.RegisterViewModel<ReferralShareOnDiscordDialogViewModel>();

            return builder;
        }

        /// <summary>
        /// Every repository registered here is a single instance exposed only through its
        /// interfaces.
        /// </summary>
        private static void RegisterPersistence(this ContainerBuilder builder)
        {
            // Matches any constructor parameter of type ILiteDatabase and fills it with the
            // instance registered under the name "settingsDatabase". Without this, these
            // repositories would get whatever unnamed ILiteDatabase is registered, and resolution
            // fails if "settingsDatabase" is absent.
            var settingsDatabaseResolvedParameter = new ResolvedParameter(
                (p, ctx) => p.ParameterType == typeof(ILiteDatabase),
                (p, ctx) => ctx.ResolveNamed<ILiteDatabase>("settingsDatabase"));

            builder.RegisterType<ReferralDataRepository>().WithParameter(settingsDatabaseResolvedParameter).AsImplementedInterfaces().SingleInstance();
            // Consumers of IReferralDataRepository receive the cache decorator around
            // ReferralDataRepository; its cache lifetime is ReferralInfoCacheDuration from the
            // configured ReferralOptions.
            builder.RegisterDecorator<IReferralDataRepository>((context, _, instance) => new ReferralDataRepositoryCacheDecorator(instance, context.Resolve<IMemoryCache<ReferralDataRepositoryCacheDecorator>>(), context.Resolve<ReferralOptions>().ReferralInfoCacheDuration));
            
            builder.RegisterType<ReferralBannerDataRepository>().WithParameter(settingsDatabaseResolvedParameter).AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ReferralNotificationDataRepository>().WithParameter(settingsDatabaseResolvedParameter).AsImplementedInterfaces().SingleInstance();
        }
    }
}
