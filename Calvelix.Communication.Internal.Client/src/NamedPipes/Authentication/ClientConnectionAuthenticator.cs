/*
 * Runs the client side of a key-exchange handshake over a local named pipe and returns the
 * encrypter plus the decrypted session token. The synchronous and asynchronous paths take the same
 * steps: connect within a timeout chosen by the recovery flag, read the server's public key, send
 * the client's own key, then read and decrypt the token. Each stage is reported through the
 * progress callback. The pipe serves this handshake only and is disposed before the caller gets
 * the result, and any failure surfaces as an AuthenticationException wrapping the original error.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes.Authentication;

using System.IO.Pipes;
using System.Security.Principal;
using Authentication.Exceptions;
using Options;
using Calvelix.Utilities.ServiceState;
using Calvelix.Utilities.Security.InterprocessSecurity;

public class ClientConnectionAuthenticator : IClientConnectionAuthenticator
{
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public (IConnectionEncrypter ClientEncrypter, string AuthenticationToken) Authenticate(
            NamedPipeAuthenticationOptions   options,
            IProgress<ServiceConnectionState> progress,
            bool isRecovery
        )
    {
        try
        {
            progress.Report(ServiceConnectionState.Opening);
            var connectionEncrypter = new ConnectionEncrypter();

            using var client = CreateClient(options.PipeName);

            // Recovery attempts use their own timeout. For example, with ConnectionTimeout at 5 s
            // and ConnectionTimeoutForRecovery at 1 s, a recovery call waits at most 1 s for the
            // server.
            var connectionTimeout = isRecovery ? options.ConnectionTimeoutForRecovery : options.ConnectionTimeout;

            client.Connect(connectionTimeout);

            progress.Report(ServiceConnectionState.KeysExchanging);
            // The steps alternate strictly: the server's key is read first and handed to the
            // encrypter, our key is sent in reply, and only then is the encrypted token read.
            byte[] otherPublicKey = WaitForMessage(client);
            connectionEncrypter.WithOtherPublicKey(otherPublicKey);
            WriteMessage(client, connectionEncrypter.PublicKey);

            progress.Report(ServiceConnectionState.WaitingForToken);
            byte[] encryptedToken = WaitForMessage(client);

            progress.Report(ServiceConnectionState.CalculatingToken);
            string authenticationToken = connectionEncrypter.DecryptToBase64(encryptedToken);

            progress.Report(ServiceConnectionState.Authenticated);

            return (connectionEncrypter, authenticationToken);
        }
        catch (Exception ex)
        {
            // Wrapping every error, including connect timeouts and pipe I/O errors, lets callers
            // catch one exception type for any handshake failure.
            throw AuthException(ex);
        }
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public async Task<(IConnectionEncrypter ClientEncrypter, string AuthenticationToken)> AuthenticateAsync(
            NamedPipeAuthenticationOptions   options,
            IProgress<ServiceConnectionState> progress,
            bool isRecovery
        )
    {
        try
        {
            progress.Report(ServiceConnectionState.Opening);
            var connectionEncrypter = new ConnectionEncrypter();

            using var client = CreateClient(options.PipeName);

            var connectionTimeout = isRecovery ? options.ConnectionTimeoutForRecovery : options.ConnectionTimeout;

            // The async connect takes milliseconds, so a 5-second timeout becomes 5000.
            await client.ConnectAsync((int)connectionTimeout.TotalMilliseconds);

            progress.Report(ServiceConnectionState.KeysExchanging);
            byte[] otherPublicKey = await WaitForMessageAsync(client);
            connectionEncrypter.WithOtherPublicKey(otherPublicKey);
            await WriteMessageAsync(client, connectionEncrypter.PublicKey);

            progress.Report(ServiceConnectionState.WaitingForToken);
            byte[] encryptedToken = await WaitForMessageAsync(client);

            progress.Report(ServiceConnectionState.CalculatingToken);
            string authenticationToken = connectionEncrypter.DecryptToBase64(encryptedToken);

            progress.Report(ServiceConnectionState.Authenticated);

            return (connectionEncrypter, authenticationToken);
        }
        catch (Exception ex)
        {
            throw AuthException(ex);
        }
    }

    private static byte[] WaitForMessage(PipeStream client)
    {
        // A single read fills at most 1024 bytes, and the result is cut to what was read. For
        // example, reading 91 bytes yields a 91-byte array, and reading zero bytes yields an empty
        // one.
        var buffer = new byte[1024];

        int bytesRead = client.Read(buffer, 0, buffer.Length);

        return buffer.Take(bytesRead).ToArray();
    }

    private static async Task<byte[]> WaitForMessageAsync(PipeStream client)
    {
        var tokenBuffer = new byte[1024];

        int bytesRead = await client.ReadAsync(tokenBuffer.AsMemory(0, tokenBuffer.Length));

        return tokenBuffer.Take(bytesRead).ToArray();
    }

    /// <summary>
    /// WaitForPipeDrain is Windows-only and blocks until the server has read the key. Elsewhere the
    /// pipe is a Unix domain socket where it throws; the handshake's turn-taking needs no drain there.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static void WriteMessage(PipeStream client, byte[] publicKey)
    {
        client.Write(publicKey, 0, publicKey.Length);
        if (OperatingSystem.IsWindows())
            client.WaitForPipeDrain();
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static async Task WriteMessageAsync(PipeStream client, byte[] publicKey)
    {
        await client.WriteAsync(publicKey.AsMemory(0, publicKey.Length));
        if (OperatingSystem.IsWindows())
            client.WaitForPipeDrain();
    }

    private static NamedPipeClientStream CreateClient(string pipeName)
    {
        // The server name "." means the local machine. Impersonation lets the server act under the
        // client's identity, and no handle is inherited by child processes.
        return new NamedPipeClientStream(
                ".",
                pipeName,
                PipeDirection.InOut,
                PipeOptions.WriteThrough,
                TokenImpersonationLevel.Impersonation,
                HandleInheritability.None
            );
    }

    private static AuthenticationException AuthException(Exception innerException)
    {
        return new AuthenticationException("Client failed to authenticate", innerException);
    }
}
