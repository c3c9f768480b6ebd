/*
 * Nests initialization data under the JSON key windows in user update bodies.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class UserUpdateDataFields
{
	[JsonProperty("windows")]
	public UserUpdateInitializationData? InitializationData { get; set; }
}
