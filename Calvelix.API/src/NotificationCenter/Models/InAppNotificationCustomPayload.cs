/*
 * Wraps a message's optional conditions under the key conditions.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotificationCustomPayload
{
	[JsonProperty("conditions")]
	public InAppNotificationConditions? Conditions { get; set; }
}
