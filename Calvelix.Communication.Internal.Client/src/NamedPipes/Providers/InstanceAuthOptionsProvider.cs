/*
 * Serves fixed options held in memory, returning the same instance on every call.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes.Providers;

using Options;

public class InstanceAuthOptionsProvider : IAuthOptionsProvider
{
    private readonly NamedPipeAuthenticationOptions _options;

    /// <summary>
    /// Builds options from a pipe name and timeout, and leaves the recovery timeout at its default
    /// of zero.
    /// </summary>
    public InstanceAuthOptionsProvider(string pipeName, TimeSpan connectionTimeout)
        : this(
            new NamedPipeAuthenticationOptions
            {
                PipeName          = pipeName,
                ConnectionTimeout = connectionTimeout
            }
        )
    {
    }

    public InstanceAuthOptionsProvider(NamedPipeAuthenticationOptions options)
    {
        _options = options;
    }

    public Task<NamedPipeAuthenticationOptions> GetOptions()
    {
        return Task.FromResult(_options);
    }
}
