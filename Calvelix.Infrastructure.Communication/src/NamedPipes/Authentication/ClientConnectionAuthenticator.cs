/*
 * Runs the client side of a named-pipe handshake that yields a keyed encrypter and a session
 * token. The blocking and async paths follow the same steps: connect to a pipe on the local
 * machine, read the server's public key, reply with this side's key, then read an encrypted token
 * and decrypt it. The order matters, because the other side's key must be set before anything can
 * be decrypted. Any failure along the way is rethrown as one authentication exception that keeps
 * the cause as its inner exception.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication.Exceptions;
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Infrastructure.Communication.NamedPipes.Authentication
{
    // Implements a basic Diffie-Hellman public/private key exchange to setup a shared key.
    public class ClientConnectionAuthenticator : IClientConnectionAuthenticator
    {
        /// <summary>
        /// Returns the keyed encrypter with the decrypted token. The pipe is disposed before
        /// returning, so only these two values outlive it.
        /// </summary>
        public (IConnectionEncrypter connectionEncrypter, string token) Authenticate(NamedPipeAuthenticationOptions options)
        {
            try
            {
                var connectionEncrypter = new ConnectionEncrypter();
                string token;

                using (var pipeStream = CreateNamedPipeClientStream(options.PipeName))
                {
                    pipeStream.Connect(options.ConnectionTimeoutInMilliseconds);
                    // Each message comes from a single read, so the server must send its key in
                    // one write of at most 1024 bytes.
                    var otherPublicKey = ReadByteCount(pipeStream);
                    connectionEncrypter.WithOtherPublicKey(otherPublicKey);

                    WriteByteArray(pipeStream, connectionEncrypter.PublicKey);

                    var encodedToken = ReadByteCount(pipeStream);
                    token = connectionEncrypter.DecryptToBase64(encodedToken);
                }

                return (connectionEncrypter, token);
            }
            catch (Exception e)
            {
                throw CreateException(e);
            }
        }

        public async Task<(IConnectionEncrypter connectionEncrypter, string token)> AuthenticateAsync(NamedPipeAuthenticationOptions options)
        {
            try
            {
                var connectionEncrypter = new ConnectionEncrypter();
                string token;

                using (var pipeStream = CreateNamedPipeClientStream(options.PipeName))
                {
                    await pipeStream.ConnectAsync(options.ConnectionTimeoutInMilliseconds);
                    var otherPublicKey = await ReadByteCountAsync(pipeStream);
                    connectionEncrypter.WithOtherPublicKey(otherPublicKey);

                    await WriteByteArrayAsync(pipeStream, connectionEncrypter.PublicKey);

                    var encodedToken = await ReadByteCountAsync(pipeStream);
                    token = connectionEncrypter.DecryptToBase64(encodedToken);
                }

                return (connectionEncrypter, token);
            }
            catch (Exception e)
            {
                throw CreateException(e);
            }
        }

        /// <summary>
        /// Reads once into a 1024-byte buffer and returns only the bytes received. For example, a
        /// 91-byte key yields a 91-byte array, and a closed pipe yields an empty one.
        /// </summary>
        private static byte[] ReadByteCount(PipeStream stream)
        {
            var buffer = new byte[1024];
            var bytesRead = stream.Read(buffer, 0, buffer.Length);
            return buffer.Take(bytesRead).ToArray();
        }

        private static async Task<byte[]> ReadByteCountAsync(PipeStream stream)
        {
            var buffer = new byte[1024];
            var bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
            return buffer.Take(bytesRead).ToArray();
        }

        private static void WriteByteArray(PipeStream stream, byte[] buffer)
        {
            stream.Write(buffer, 0, buffer.Length);
            // Blocks until the server has read everything written, so the reply is consumed before
            // this side reads the token.
            stream.WaitForPipeDrain();
        }

        private static async Task WriteByteArrayAsync(PipeStream stream, byte[] buffer)
        {
            await stream.WriteAsync(buffer, 0, buffer.Length);
            // This wait still blocks, even on the async path.
            stream.WaitForPipeDrain();
        }

        private NamedPipeClientStream CreateNamedPipeClientStream(string pipeName)
        {
            // Connects on the local machine ("."), lets the server impersonate this client, and
            // keeps the handle out of child processes.
            return new NamedPipeClientStream(
                serverName: ".",
                pipeName: pipeName,
                desiredAccessRights: PipeAccessRights.ReadWrite,
                options: PipeOptions.WriteThrough,
                impersonationLevel: TokenImpersonationLevel.Impersonation,
                inheritability: HandleInheritability.None);
        }

        private static AuthenticationException CreateException(Exception e)
        {
            return new AuthenticationException("Client authentication failed", e);
        }
    }
}
