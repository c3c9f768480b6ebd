/*
 * One product id and task id pair, serialized as "productId" and "taskId".
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Onboarding;

public record CompleteOnboardingTaskDto(
    Guid ProductId,
    Guid TaskId
)
{
    [JsonProperty("productId")]
    public Guid ProductId { get; init; } = ProductId;

    [JsonProperty("taskId")]
    public Guid TaskId { get; init; } = TaskId;
};
