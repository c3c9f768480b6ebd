/*
 * User update body: user id, nested data fields, and the preferUserId and mergeNestedObjects
 * flags, which pass to the service unchanged.
 */
using Newtonsoft.Json;

namespace Calvelix.API.NotificationCenter.Models;

public class UserUpdateEventMetadata
{
	[JsonProperty("userId")] 
	public string? UserId { get; set; }
	
	[JsonProperty("dataFields")]
	public UserUpdateDataFields? DataFields { get; set; }
	
	[JsonProperty("preferUserId")]
	public bool PreferUserId { get; set; }
	
	[JsonProperty("mergeNestedObjects")]
	public bool MergeNestedObjects { get; set; }
}
