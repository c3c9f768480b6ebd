/*
 * Turns a raw status message into incident info by keeping the text, wrapping each http or https
 * URL in braces, and listing the URLs that parse as absolute Uris. Both helpers scan the original
 * message with the same regex.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Calvelix.Domain.ServerIncident.Events;

namespace Calvelix.Infrastructure.ServerIncident.Parsers;

public static partial class ServerIncidentInfoParser
{
	public static ServerIncidentInfo Parse(string rawStatusMessage)
	{
		return new ServerIncidentInfo
		{
			StatusMessage = rawStatusMessage,
			StatusMessageWithHttpLinks = EscapeHttpUrlsInRawMessage(rawStatusMessage),
			HttpLinks = ExtractHttpUrls(rawStatusMessage)
		};
	}

	private static string EscapeHttpUrlsInRawMessage(string rawStatusMessage)
	{
		return ServerIncidentInfoRegex().Replace(rawStatusMessage, "{$1}");
	}

	private static List<Uri> ExtractHttpUrls(string rawStatusMessage)
	{
		List<Uri> list = new List<Uri>();
		for (Match match = ServerIncidentInfoRegex().Match(rawStatusMessage); match.Success; match = match.NextMatch())
		{
			// Matches that fail to parse are dropped, so the list can hold fewer links than there
			// are braced spans.
			if (Uri.TryCreate(match.Value, UriKind.Absolute, out Uri result))
			{
				list.Add(result);
			}
		}
		return list;
	}

	[GeneratedRegex("(https?:\\/\\/[^\\s]+)")]
	private static partial Regex ServerIncidentInfoRegex();
}
