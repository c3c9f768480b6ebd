/*
 * Optional conditions from a message's custom payload, all kept as raw strings: app version, OS
 * and OS version, and values for killswitch, cleanweb, noborders, autoconnect and iprotator.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class InAppNotificationConditions
{
	[JsonProperty("version")]
	public string? AppVersion { get; set; }
	
	[JsonProperty("os")]
	public string? OperatingSystem { get; set; }
	
	[JsonProperty("osversion")]
	public string? OperatingSystemVersion { get; set; }
	
	[JsonProperty("killswitch")]
	public string? KillSwitch { get; set; }
	
	[JsonProperty("cleanweb")]
	public string? CleanWeb { get; set; }
	
	[JsonProperty("noborders")]
	public string? NoBorders { get; set; }
	
	[JsonProperty("autoconnect")]
	public string? AutoConnect { get; set; }

	[JsonProperty("iprotator")]
	public string? IpRotator { get; set; }
}
