/*
 * Describes one product's onboarding state: its id and product name, closable, completed and
 * showable flags, an optional use case and knowledge level, its task list and an iteration count.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.Onboarding;

public record OnboardingProductDto(
    [JsonProperty("id")] Guid Id,
    [JsonProperty("product")] string Product,
    [JsonProperty("closable")] bool Closable,
    [JsonProperty("completed")] bool Completed,
    [JsonProperty("showable")] bool Showable,
    [JsonProperty("useCase")] string? UseCase,
    [JsonProperty("knowledgeLevel")]
    string? KnowledgeLevel,
    [JsonProperty("tasks")] IReadOnlyList<OnboardingTaskDto> Tasks,
    [JsonProperty("iteration")] int Iteration
)
{
    /// <summary>
    /// Each property is declared explicitly and initialized from the matching constructor
    /// parameter, so the JsonProperty attributes above stay on the parameters rather than the
    /// properties.
    /// </summary>
    public Guid Id { get; init; } = Id;
    public string Product { get; init; } = Product;
    public bool Closable { get; init; } = Closable;
    public bool Completed { get; init; } = Completed;
    public bool Showable { get; init; } = Showable;
    public string? UseCase { get; init; } = UseCase;
    public string? KnowledgeLevel { get; init; } = KnowledgeLevel;
    public IReadOnlyList<OnboardingTaskDto> Tasks { get; init; } = Tasks;
    public int Iteration { get; init; } = Iteration;
}
