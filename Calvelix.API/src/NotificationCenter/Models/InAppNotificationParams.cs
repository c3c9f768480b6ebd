/*
 * Bundles the API key, user id and message count under the same names the messages query string
 * uses.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotificationParams
{
	[JsonProperty("api_key")]
	public string? ApiKey { get; set; }
	
	[JsonProperty("userId")]
	public string? UserId { get; set; }
	
	[JsonProperty("count")]
	public int NumberToFetch { get; set; }
}
