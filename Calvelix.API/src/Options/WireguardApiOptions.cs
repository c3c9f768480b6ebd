/*
 * Required retry count, sleep duration and timeouts for key exchange and key validation; the
 * section name equals the type name through nameof.
 */
namespace Calvelix.API.Options;

public record WireguardApiOptions
{
	public const string ConfigurationSection = nameof(WireguardApiOptions);
	
	public required int KeysExchangeRetryCount { get; init; }
	public required TimeSpan KeysExchangeSleepDuration { get; init; }
	public required TimeSpan KeysExchangeTimeout { get; init; }
	public required TimeSpan KeysValidationTimeout { get; init; }
}
