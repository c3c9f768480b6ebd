/*
 * Gives a deep-link builder the full set of checks needed before navigating inside the antivirus
 * tab. The user must be logged in, have the antivirus feature and have antivirus set up. The
 * service connection must be live and the first scan completed.
 */
using TelleRen.Common.Subscription.DeepLinks.Requirements;
using TelleRen.Setup.DeepLinks.Requirements;
using TelleRen.Scan.DeepLinks.Requirements;
using TelleRen.Common.Connection.DeepLinks.Requirements;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Common.DeepLinks.Registration;
using TelleRen.Common.DeepLinks.Requirements;

namespace TelleRen.Common.Registration;

public static class RegistrationExtensions
{
    public static DeepLinkBuilder<TDeepLinkAction> WithCanNavigateInAntivirusTabRequirements<TDeepLinkAction>(this DeepLinkBuilder<TDeepLinkAction> builder)
        where TDeepLinkAction : IDeepLinkAction
    {
        return builder.WithRequirement<UserLoggedInRequirement>()
            .WithRequirement<UserHasAntivirusRequirement>()
            .WithRequirement<AntivirusSetupRequirement>()
            .WithRequirement<ConnectedToServiceRequirement>()
            .WithRequirement<FirstScanCompletedRequirement>();
    }
}
