/*
 * Holds a message's optional title and subtitle from its inbox metadata.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotificationMetadata
{
	[JsonProperty("title")]
	public string? Title { get; set; }
	
	[JsonProperty("subtitle")]
	public string? Subtitle { get; set; }
}
