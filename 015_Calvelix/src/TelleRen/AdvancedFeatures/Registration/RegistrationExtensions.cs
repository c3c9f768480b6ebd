using Autofac;
using TelleRen.AdvancedFeatures.DeepLinks.Actions;
using TelleRen.AdvancedFeatures.DeepLinks.Requirements;
using TelleRen.AdvancedFeatures.ViewModels;
using TelleRen.Common.Registration;
using Calvelix.Common.DeepLinks.Registration;
using Calvelix.Common.Registration;

namespace TelleRen.AdvancedFeatures.Registration;

public static class RegistrationExtensions
{
    /// <summary>
    /// Registers the extra-tools view models and the deep link that opens them.
    /// </summary>
    public static ContainerBuilder RegisterAdvancedFeatures(this ContainerBuilder builder)
    {
        builder.RegisterViewModel<EmailScamCheckerButtonViewModel>();
        builder.RegisterViewModel<AdvancedFeaturesButtonViewModel>();
        builder.RegisterViewModel<AdvancedFeaturesViewModel>();
        builder.RegisterViewModel<WebcamProtectionButtonViewModel>();

        // The link only runs when navigation in the antivirus tab is allowed and at least one
        // advanced tool is available; otherwise the requirement's fallback applies.
        builder.RegisterDeepLink<OpenExtraToolsAction>("/antivirus/extratools-ul")
            .WithCanNavigateInAntivirusTabRequirements<OpenExtraToolsAction>()
            .WithRequirement<UserHasAdvancedToolsRequirement>();
        
        return builder;
    }
}
