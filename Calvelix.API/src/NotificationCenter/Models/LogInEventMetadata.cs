/*
 * Login event body: user id, event name and creation time as a signed integer.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class LogInEventMetadata
{
	[JsonProperty("userId")]
	public string? UserId { get; set; }
	
	[JsonProperty("eventName")]
	public string? EventName { get; set; }
	
	[JsonProperty("createdAt")]
	public long CreationDate { get; set; }
}
