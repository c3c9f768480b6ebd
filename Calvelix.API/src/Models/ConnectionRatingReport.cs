/*
 * Describes a user's rating of a connection: a like flag, optional feedback and tag, plus where it
 * came from, which server, platform, app version, language, protocol, contact consent and extra
 * info.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models;

public class ConnectionRatingReport
{
	[JsonProperty("feedback")]
	public string? Feedback { get; set; }

	[JsonProperty("tag")]
	public string? Tag { get; set; }

	[JsonProperty("like")]
	public bool Like { get; set; } 
	
	/// <summary>
	/// The JSON keys from, to and source differ from the property names.
	/// </summary>
	[JsonProperty("from")]
	public string? CountryCode { get; set; }

	[JsonProperty("to")]
	public string? ConnectedToServer { get; set; }

	[JsonProperty("source")]
	public string? Platform { get; set; }

	[JsonProperty("version")]
	public string? AppVersion { get; set; }

	[JsonProperty("language")]
	public string? AppLanguage { get; set; }

	[JsonProperty("allowContact")]
	public bool IsContactAllowed { get; set; }

	[JsonProperty("protocol")]
	public string? Protocol { get; set; }
	
	[JsonProperty("additional")]
	public string? AdditionalInfo { get; set; }
}
