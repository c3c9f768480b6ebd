using Newtonsoft.Json;

namespace Calvelix.API.Subscriptions.Models;

public class Subscription
{
    [JsonProperty("id")]
    public Guid Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    /// <summary>
    /// The API's status text; "active" marks a valid subscription.
    /// </summary>
    [JsonProperty("status")]
    public string Status { get; set; }

    [JsonProperty("expiresAt")]
    public DateTime ExpiresAt { get; set; }

    [JsonProperty("renewable")]
    public bool Renewable { get; set; }

    [JsonProperty("upgradable")]
    public bool Upgradable { get; set; }
}
