/*
 * Onboarding task config for showing VPN locations; its timeout maps to the JSON key
 * connectionTimeout.
 */
using Newtonsoft.Json;

namespace Calvelix.Domain.Features.DynamicOnboarding.TaskConfigs
{
    public record VpnShowLocationsTaskConfig(
        [property: JsonProperty("connectionTimeout")] int ConnectionTimeout) : IOnboardingTaskConfig;
}
