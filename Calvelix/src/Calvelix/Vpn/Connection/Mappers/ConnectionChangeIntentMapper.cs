/*
 * Converts connection change intents into the analytics enum, either by matching enum names or by
 * mapping a numeric error code through fixed codes and ranges.
 */
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

namespace Calvelix.Vpn.Connection.Mappers;

public static class ConnectionChangeIntentMapper
{
	/// <summary>
	/// Matches by the value's string name, and any name with no counterpart in the analytics enum
	/// becomes Unknown.
	/// </summary>
	public static ConnectionChangeIntent Map(Calvelix.ServiceContracts.VpnConnection.Models.ConnectionChangeIntent intent) =>
		Enum.TryParse<ConnectionChangeIntent>(intent.ToString(), out var mapped) ? mapped : ConnectionChangeIntent.Unknown;

	public static ConnectionChangeIntent ToChangeIntentOnError(int error)
	{
		// Arms are tried in order, so 3004 gives ChangeByApiLicenceError before the 3000–3099
		// range applies. 3050 gives ChangeByAuthenticationFail, and 3301 or a negative code gives
		// ChangeByOtherError.
		return error switch
		{
			1001 => ConnectionChangeIntent.ChangeByConnectionLost,
			2000 => ConnectionChangeIntent.ChangeByNetworkChange,
			2004 => ConnectionChangeIntent.ChangeByServerConnectionFailure,
			2005 => ConnectionChangeIntent.ChangeByServerConnectionRefusal,
			3004 => ConnectionChangeIntent.ChangeByApiLicenceError,
			>= 3000 and < 3100 => ConnectionChangeIntent.ChangeByAuthenticationFail,
			>= 3100 and < 3200 => ConnectionChangeIntent.ChangeByKillSwitchError,
			>= 3200 and < 3300 => ConnectionChangeIntent.ChangeByProtocolError,
			3300 => ConnectionChangeIntent.ChangeByTechnicalNetworkFailure,
			_ => ConnectionChangeIntent.ChangeByOtherError
		};
	}
}
