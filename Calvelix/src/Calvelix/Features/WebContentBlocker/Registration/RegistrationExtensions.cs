/*
 * Adds the web content blocker's services to an Autofac container builder. The hub clients,
 * managers, state tracker and analytics controller are registered here, and view models go through
 * the shared RegisterViewModel helper. The builder is returned so registrations can be chained,
 * and the configuration argument goes unused in this body.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Common.Registration;
using Calvelix.Features.WebContentBlocker.Analytics.Controllers;
using Calvelix.Features.WebContentBlocker.BannerNotifications;
using Calvelix.Features.WebContentBlocker.Managers;
using Calvelix.Features.WebContentBlocker.StateTrackers;
using Calvelix.Features.WebContentBlocker.ViewModels;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;

namespace Calvelix.Features.WebContentBlocker.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterWebContentBlocker(
        this ContainerBuilder builder,
        IConfiguration configuration)
    {
        // Both hub clients are exposed only through the interfaces they implement, so consumers
        // must depend on those interfaces. One instance is shared for the container's lifetime.
        builder.RegisterType<WebContentBlockerHubClient>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<TwoFactorAuthenticationHubClient>().AsImplementedInterfaces().SingleInstance();
        // AsSelf means these managers resolve only by their concrete type. SingleInstance makes
        // every consumer share one object and any state it holds.
        builder.RegisterType<WebContentBlockerInvitationManager>().AsSelf().SingleInstance();
        builder.RegisterType<WebContentBlockerNotificationManager>().AsSelf().SingleInstance();
        builder.RegisterType<TwoFactorAuthenticationDialogManager>().AsSelf().SingleInstance();
        builder.RegisterType<WebContentBlockerAnalyticsManager>().AsSelf().SingleInstance();
        
        // With no lifetime given, Autofac's default applies, so each resolution of this controller
        // creates a new instance.
        builder.RegisterType<WebContentBlockerSettingsAnalyticsController>().AsImplementedInterfaces();
        // As a singleton, every onboarding screen that resolves the tracker reads and updates the
        // same state.
        builder.RegisterType<WebContentBlockerOnboardingStateTracker>().AsImplementedInterfaces().SingleInstance();
        
        builder.RegisterViewModel<WebContentBlockerSettingsViewModel>();
        builder.RegisterViewModel<WebContentBlockerPayWallScreenViewModel>();
        builder.RegisterViewModel<WebContentBlockerWelcomeScreenViewModel>();
        builder.RegisterViewModel<WebContentBlockerNameDeviceViewModel>();
        builder.RegisterViewModel<WebContentBlockerSelectCategoriesViewModel>();
        builder.RegisterViewModel<TwoFactorAuthenticationDialogViewModel>();
        builder.RegisterViewModel<EnableTwoFactorAuthenticationDialogViewModel>();
        builder.RegisterViewModel<WebContentBlockerErrorDialogViewModel>();
        builder.RegisterViewModel<WebContentBlockerInvitationBannerNotificationViewModel>();
        builder.RegisterViewModel<WebContentBlockerRenameDeviceDialogViewModel>();

        return builder;
    }
}
