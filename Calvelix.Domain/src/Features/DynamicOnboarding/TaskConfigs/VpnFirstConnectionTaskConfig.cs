/*
 * Onboarding task config for the first VPN connection; its timeout is read from the JSON key
 * connectionTimeout.
 */
using Newtonsoft.Json;

namespace Calvelix.Domain.Features.DynamicOnboarding.TaskConfigs
{
    public record VpnFirstConnectionTaskConfig(
        [property: JsonProperty("connectionTimeout")] int ConnectionTimeout) : IOnboardingTaskConfig;
}
