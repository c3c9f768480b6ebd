/*
 * Binds the VPN dynamic onboarding timing settings from the configuration section named below.
 */
namespace Calvelix.Features.DynamicOnboarding.Options;

public class VpnOnboardingOptions
{
    public const string ConfigurationSection = "VpnDynamicOnboardingOptions";

    public required TimeSpan DelayAfterVpnConnected { get; init; }

    public required TimeSpan VpnConnectionTimeout { get; init; }
}
