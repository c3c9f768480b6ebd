/*
 * Records which variant of an experiment applies, with the JSON key "test" feeding ExperimentName
 * and free-form settings kept as a JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Calvelix.API.Models.Experiments;

public class ExperimentVariant
{
    [JsonProperty("test")]
    public string? ExperimentName { get; set; }

    [JsonProperty("variant")]
    public string? Variant { get; set; }

    [JsonProperty("config")]
    public JObject? Config { get; set; }
}
