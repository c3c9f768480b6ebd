/*
 * Converts the internal proxy issue type to the contracts enum value with the same name. Any other
 * value throws the exception built by EnumExtensions.InvalidEnumException.
 */
using Calvelix.AntivirusService.Contracts.ProxyMonitoring.Models;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Models.Mappers;

public static class ProxyIssueTypeModelMapper
{
	public static Contracts.ProxyMonitoring.Models.ProxyIssueType ToExternal(this ProxyIssueType issueType)
	{
		return issueType switch
		{
			ProxyIssueType.ProxyMisconfiguration => Contracts.ProxyMonitoring.Models.ProxyIssueType.ProxyMisconfiguration,
			ProxyIssueType.UnstableConnection => Contracts.ProxyMonitoring.Models.ProxyIssueType.UnstableConnection,
			_ => throw EnumExtensions.InvalidEnumException(issueType),
		};
	}
}
