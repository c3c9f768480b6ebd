/*
 * Response envelope; when inAppMessages is absent from the JSON, the property stays null.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotificationResponse
{
	[JsonProperty("inAppMessages")]
	public List<InAppNotification>? InAppNotifications { get; set; }
}
