using Autofac;
using TelleRen.Home.DeepLinks.Actions;
using Calvelix.Common.DeepLinks.Registration;
using TelleRen.Common.DeepLinks.Requirements;

namespace TelleRen.Home.Registration;

/// <summary>
/// Autofac registration for the home tab's deep link.
/// </summary>
public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterAntivirusHome(this ContainerBuilder builder)
    {
        // The link runs only while a user is logged in; otherwise the requirement stops the
        // action.
        builder.RegisterDeepLink<OpenAntivirusAction>("/antivirus-ul")
            .WithRequirement<UserLoggedInRequirement>();

        return builder;
    }
}
