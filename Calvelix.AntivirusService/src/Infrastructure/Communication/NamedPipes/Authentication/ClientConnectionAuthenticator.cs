/*
 * Runs the client side of a key-exchange handshake over a named pipe and returns the encrypter
 * along with the token it receives. The client connects, reads the peer's public key, sends its
 * own, then reads an encrypted token and decrypts it. The sync and async paths follow the same
 * order, and each read expects the peer's next message in that sequence. Any failure is rethrown
 * as the library's AuthenticationException, with the original exception as its inner exception.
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
    /// <inheritdoc />
    public class ClientConnectionAuthenticator : IClientConnectionAuthenticator
    {
        /// <inheritdoc />
        public (IConnectionEncrypter ConnectionEncrypter, string Token) Authenticate(NamedPipeAuthenticationOptions options)
        {
            try
            {
                var connectionDecrypter = new ConnectionEncrypter();

                string token;

                using (var clientPipe = GetNamedPipeClient(options.PipeName))
                {
                    clientPipe.Connect(options.ConnectionTimeoutInMilliseconds);

                    var otherPublicKey = ReadBytes(clientPipe);

                    // The peer key is set before the token arrives, since DecryptToBase64 below
                    // uses this same encrypter.
                    connectionDecrypter.WithOtherPublicKey(otherPublicKey);

                    Write(clientPipe, connectionDecrypter.PublicKey);

                    var encryptedToken = ReadBytes(clientPipe);

                    token = connectionDecrypter.DecryptToBase64(encryptedToken);
                }

                // The pipe has already been disposed at this point. The encrypter is returned so
                // the caller can keep using it for the connection.
                return (connectionDecrypter, token);
            }
            catch (System.Exception ex)
            {
                // Wraps every exception, including a timeout from Connect, so callers only need to
                // catch one type.
                throw GetAuthenticateException(ex);
            }
        }

        /// <inheritdoc />
        public async Task<(IConnectionEncrypter ConnectionEncrypter, string Token)>
            AuthenticateAsync(NamedPipeAuthenticationOptions options)
        {
            try
            {
                var connectionDecrypter = new ConnectionEncrypter();

                string token;

                using (var clientPipe = GetNamedPipeClient(options.PipeName))
                {
                    await clientPipe.ConnectAsync(options.ConnectionTimeoutInMilliseconds);

                    var otherPublicKey = await ReadBytesAsync(clientPipe);

                    connectionDecrypter.WithOtherPublicKey(otherPublicKey);

                    await WriteAsync(clientPipe, connectionDecrypter.PublicKey);

                    var encryptedToken = await ReadBytesAsync(clientPipe);

                    token = connectionDecrypter.DecryptToBase64(encryptedToken);
                }

                return (connectionDecrypter, token);
            }
            catch (System.Exception ex)
            {
                throw GetAuthenticateException(ex);
            }
        }

        /// <summary>
        /// Treats one Read call of at most 1024 bytes as a whole message. Take copies only the
        /// bytes actually read: 91 bytes read gives a 91-element array, and 0 gives an empty one.
        /// </summary>
        private static byte[] ReadBytes(PipeStream pipe)
        {
            var buffer = new byte[1024];

            var bytesCount = pipe.Read(buffer, 0, buffer.Length);

            return buffer.Take(bytesCount).ToArray();
        }

        private static async Task<byte[]> ReadBytesAsync(PipeStream pipe)
        {
            var buffer = new byte[1024];

            var bytesCount = await pipe.ReadAsync(buffer, 0, buffer.Length);

            return buffer.Take(bytesCount).ToArray();
        }

        /// <summary>
        /// WaitForPipeDrain blocks until the peer has read all written bytes, so the next read
        /// starts only after the peer has this key.
        /// </summary>
        private static void Write(PipeStream pipe, byte[] bytes)
        {
            pipe.Write(bytes, 0, bytes.Length);

            pipe.WaitForPipeDrain();
        }

        /// <summary>
        /// The drain wait is synchronous here as well, so this async method still blocks its thread
        /// until the peer has read the bytes.
        /// </summary>
        private static async Task WriteAsync(PipeStream pipe, byte[] bytes)
        {
            await pipe.WriteAsync(bytes, 0, bytes.Length);

            pipe.WaitForPipeDrain();
        }

        private NamedPipeClientStream GetNamedPipeClient(string pipeName)
        {
            // Opens a read-write, write-through client pipe to a fixed server name. The server may
            // impersonate this client, and the handle is not inherited by child processes.
            return new NamedPipeClientStream("aeg-v4-spm", pipeName, PipeAccessRights.ReadWrite, PipeOptions.WriteThrough, TokenImpersonationLevel.Impersonation, HandleInheritability.None);
        }

        private static AuthenticationException GetAuthenticateException(Exception innerException)
        {
            return new AuthenticationException("Error occured while tryou to authenticate client", innerException);
        }
    }
}
