/*
 * One in-app message as the service returns it: id, creation and expiry as unsigned integers, HTML
 * content, title metadata, custom conditions and a read flag.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotification
{
	[JsonProperty("messageId")]
	public string? MessageId { get; set; }
	
	[JsonProperty("createdAt")]
	public ulong CreationDate { get; set; }
	
	[JsonProperty("expiresAt")]
	public ulong ExpirationDate { get; set; }
	
	[JsonProperty("content")]
	public InAppNotificationContent? Content { get; set; }
	
	[JsonProperty("inboxMetadata")]
	public InAppNotificationMetadata? MetaData { get; set; }
	
	[JsonProperty("customPayload")]
	public InAppNotificationCustomPayload? CustomPayload { get; set; }
	
	[JsonProperty("read")]
	public bool IsRead { get; set; }
}
