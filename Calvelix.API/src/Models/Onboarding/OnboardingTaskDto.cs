/*
 * Immutable onboarding task whose JsonProperty attributes sit on constructor parameters, which
 * Newtonsoft.Json uses to match JSON keys.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Calvelix.API.Models.Onboarding;

public record OnboardingTaskDto(
[JsonProperty("id")]
Guid Id,
[JsonProperty("task")]
string Task,
[JsonProperty("mainTask")]
bool MainTask,
[JsonProperty("completed")]
bool Completed,
[JsonProperty("config")]
JObject Config);
