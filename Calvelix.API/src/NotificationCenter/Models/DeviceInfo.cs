/*
 * Identifies the sending device, its platform name and app package name inside event metadata.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class DeviceInfo
{
	[JsonProperty("deviceId")]
	public string? DeviceId { get; set; }
	
	[JsonProperty("platform")]
	public string? PlatformName { get; set; }
	
	[JsonProperty("appPackageName")]
	public string? AppName { get; set; }
}
