/*
 * Contract that waits for an external authentication to complete. It takes a state value, a local
 * port, an authorization endpoint with its parameters, a response string and a cancellation token,
 * and yields a string.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener;

public interface IExternalAuthenticatorAwaiter
{
    Task<string> WaitForExternalAuthentication(string state, int randomPort, string authorizationEndpoint, Dictionary<string, string> authParameters, string responseString, CancellationToken token);
}
