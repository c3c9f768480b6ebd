/*
 * An API key and token pair; the provider accepts it only when both values are non-empty.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class NotificationCenterAuthorizationInfo
{
	[JsonProperty("apiKey")]
	public string? ApiKey { get; set; }
	
	[JsonProperty("token")]
	public string? AuthorizationToken { get; set; }
}
