/*
 * Carries a list of product and task id pairs under the JSON key "tasks".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Onboarding;

public record CompleteOnboardingDto(List<CompleteOnboardingTaskDto> Tasks)
{
    [JsonProperty("tasks")]
    public List<CompleteOnboardingTaskDto> Tasks { get; init; } = Tasks;
}
