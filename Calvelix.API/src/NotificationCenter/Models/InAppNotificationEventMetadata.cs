/*
 * Body posted for delivery, open, close and click events: user, message, device, creation time as
 * a signed integer, and the clicked URL.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotificationEventMetadata
{
	[JsonProperty("userId")]
	public string? UserId { get; set; }
	
	[JsonProperty("messageId")]
	public string? MessageId { get; set; }
	
	[JsonProperty("deviceInfo")]
	public DeviceInfo? DeviceInfo { get; set; }
	
	[JsonProperty("createdAt")]
	public long CreationDate { get; set; }
	
	[JsonProperty("clickedUrl")]
	public string? ClickedUrl { get; set; }
}
