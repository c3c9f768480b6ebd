/*
 * Records whether the user has connected, plus an app start date kept as a string under
 * startedApp2.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class UserUpdateInitializationData
{
	[JsonProperty("hasConnected")]
	public bool HasConnected { get; set; }
	
	[JsonProperty("startedApp2")]
	public string? AppStartDate { get; set; }
}
