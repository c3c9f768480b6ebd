/*
 * Wraps a single NamedPipeClientStream that ConnectAsync creates. The other members all use that
 * stream, so ConnectAsync must run first.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes;

using System.IO.Pipes;

public class NamedPipeClientWrapper : INamedPipeClient, IDisposable
{
    private NamedPipeClientStream? _client;

    public void Dispose()
    {
        _client?.Dispose();
    }

    public async Task ConnectAsync(string pipeName, CancellationToken cancellationToken)
    {
        _client = new NamedPipeClientStream(
                serverName: ".",
                pipeName,
                PipeDirection.InOut,
                PipeOptions.Asynchronous);

        await _client.ConnectAsync(cancellationToken);
    }

    public async Task DisconnectAsync()
    {
        await _client!.DisposeAsync();
    }

    public async Task WriteAsync(byte[] stream, CancellationToken token)
    {
        await _client!.WriteAsync(stream.AsMemory(0, stream.Length), token);
        // Blocks until the server has read everything written.
        _client.WaitForPipeDrain();
    }

    public async Task<byte[]?> ReadFullyAsync()
    {
        // Does one read of up to 1024 bytes. A zero-byte read gives an empty array rather than
        // null.
        var buffer = new byte[1024];

        var bytesRead = await _client!.ReadAsync(buffer.AsMemory(0, buffer.Length));

        return buffer.Take(bytesRead).ToArray();
    }
}
