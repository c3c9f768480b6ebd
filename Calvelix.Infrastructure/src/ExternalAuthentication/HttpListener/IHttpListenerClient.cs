/*
 * Contract that listens on a port for a request URI, given a response string, and returns received
 * values as a string dictionary, cancellable by token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener;

public interface IHttpListenerClient
{
    Task<Dictionary<string, string>> GetHttpListenerResponse(string requestUri, string responseString, int port, CancellationToken token);
}
