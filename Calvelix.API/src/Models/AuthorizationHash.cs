/*
 * Holds one optional hash value, serialized under the key hash.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models
{
	public class AuthorizationHash
	{
		[JsonProperty("hash")]
		public string? Hash { get; set; }
	}
}
