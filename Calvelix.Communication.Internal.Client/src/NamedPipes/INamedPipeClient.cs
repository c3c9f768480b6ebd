/*
 * Abstracts one named-pipe session: connect, write a request, read a reply, then disconnect.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes;

using System.IO.Pipes;

public interface INamedPipeClient
{
    Task ConnectAsync(string pipeName, CancellationToken cancellationToken);

    Task DisconnectAsync();

    Task<byte[]?> ReadFullyAsync();

    Task WriteAsync(byte[] stream, CancellationToken token);
}
