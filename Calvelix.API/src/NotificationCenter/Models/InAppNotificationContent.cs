/*
 * Holds a message's HTML body, read from the JSON key html.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotificationContent
{
	[JsonProperty("html")]
	public string? HtmlContent { get; set; }
}
