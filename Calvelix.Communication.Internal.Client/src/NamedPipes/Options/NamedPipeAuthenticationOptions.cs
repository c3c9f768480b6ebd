/*
 * Holds the pipe name and timeouts for the handshake. ConnectionTimeoutForRecovery is not required
 * and stays zero when unset.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes.Options;

public record NamedPipeAuthenticationOptions
{
    public const string SectionName = "namedPipeConnectionOptions";

    public string PipeName { get; init; }

    public required TimeSpan ConnectionTimeout { get; init; }

    public TimeSpan ConnectionTimeoutForRecovery { get; init; }
}
