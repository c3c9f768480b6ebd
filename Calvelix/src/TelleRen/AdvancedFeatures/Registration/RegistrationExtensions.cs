/*
 * Registers the advanced features screens and their buttons with Autofac. It also wires the extra
 * tools deep link so it opens only where antivirus-tab navigation is allowed and some advanced
 * tool is available.
 */
using Autofac;
using TelleRen.AdvancedFeatures.DeepLinks.Actions;
using TelleRen.AdvancedFeatures.DeepLinks.Requirements;
using TelleRen.AdvancedFeatures.ViewModels;
using TelleRen.Common.Registration;
using TelleRen.TrustedApps.ViewModels;
using Calvelix.Common.DeepLinks.Registration;
using Calvelix.Common.Registration;
using WebcamProtectionSettingsViewModel = TelleRen.WebcamProtection.ViewModels.WebcamProtectionSettingsViewModel;

namespace TelleRen.AdvancedFeatures.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterAdvancedFeatures(this ContainerBuilder builder)
    {
        builder.RegisterViewModel<EmailScamCheckerButtonViewModel>();
        builder.RegisterViewModel<AdvancedFeaturesButtonViewModel>();
        builder.RegisterViewModel<AdvancedFeaturesViewModel>();
        builder.RegisterViewModel<WebcamProtectionButtonViewModel>();
        // The screens the webcam protection button leads to; each one's panel is activated with it.
        builder.RegisterViewModel<WebcamProtectionSettingsViewModel>();
        builder.RegisterViewModel<TrustedAppsViewModel>();

        // The path maps to OpenExtraToolsAction. Both requirement sets gate it, and
        // UserHasAdvancedToolsRequirement supplies a fallback route to the antivirus main area.
        builder.RegisterDeepLink<OpenExtraToolsAction>("/antivirus/extratools-ul")
            .WithCanNavigateInAntivirusTabRequirements<OpenExtraToolsAction>()
            .WithRequirement<UserHasAdvancedToolsRequirement>();
        
        // Returning the builder lets callers chain further registrations.
        return builder;
    }
}
