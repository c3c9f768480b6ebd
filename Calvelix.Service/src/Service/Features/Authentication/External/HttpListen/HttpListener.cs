namespace Calvelix.Service.Features.Authentication.External.HttpListen;

/// <summary>
/// A System.Net.HttpListener on the loopback port that the sign-in redirect reaches.
/// </summary>
public class HttpListener : IHttpListener
{
    public IHttpResponseAwaiter StartListeningToResponseAt(int port)
    {
        var listener = new System.Net.HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        return new HttpResponseAwaiter(listener);
    }

    private sealed class HttpResponseAwaiter(System.Net.HttpListener listener) : IHttpResponseAwaiter
    {
        /// <summary>
        /// Returns the request's URL, or its form body when the provider posts the result.
        /// </summary>
        public async Task<string> WaitAndRespondWith(string respondWith, CancellationToken token)
        {
            // Stopping the listener is what ends the pending GetContextAsync when the token is
            // cancelled.
            using var registration = token.Register(listener.Stop);
            System.Net.HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (token.IsCancellationRequested)
            {
                throw new OperationCanceledException(token);
            }

            string received = context.Request.Url!.ToString();
            // A form_post provider sends code and state in the body, and the body then replaces
            // the URL as the returned text.
            if (context.Request.HasEntityBody)
            {
                using var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding);
                received = await reader.ReadToEndAsync(token);
            }

            var buffer = System.Text.Encoding.UTF8.GetBytes(respondWith);
            // The length is set before writing so the browser knows where the page ends.
            context.Response.ContentLength64 = buffer.Length;
            await context.Response.OutputStream.WriteAsync(buffer, token);
            context.Response.Close();
            return received;
        }

        public void Dispose() => listener.Close();
    }
}
