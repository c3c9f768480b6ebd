/*
 * Provides a shared, nameless IProtocolRecovery whose ConfigureProtocol completes at once without
 * configuring anything.
 */
namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

public class EmptyRecovery : IProtocolRecovery
{
    public static IProtocolRecovery Value { get; } = new EmptyRecovery();
    public string Name => string.Empty;

    public Task ConfigureProtocol(CancellationToken token = default)
    {
        return Task.CompletedTask;
    }
}
