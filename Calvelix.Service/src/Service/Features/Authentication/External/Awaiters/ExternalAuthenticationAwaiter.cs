using Calvelix.Messaging;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Service.Features.Authentication.External.HttpListen;
using Calvelix.Service.Features.Authentication.External.Parsers;

namespace Calvelix.Service.Features.Authentication.External.Awaiters;

/// <summary>
/// Listens on the local port first, then asks the client app to open the sign-in page (the service
/// has no desktop), and reads the code out of the redirect that reaches the port.
/// </summary>
public class ExternalAuthenticationAwaiter : IExternalAuthenticatorAwaiter
{
    private readonly IHttpListener _httpListener;
    private readonly IExternalAuthenticationResponseParser _parser;
    private readonly IEventAggregator _eventAggregator;

    public ExternalAuthenticationAwaiter(IHttpListener httpListener, IExternalAuthenticationResponseParser parser, IEventAggregator eventAggregator)
    {
        _httpListener = httpListener;
        _parser = parser;
        _eventAggregator = eventAggregator;
    }

    public async Task<string> WaitForExternalAuthentication(string expectedState, int port, string authRequestUri, string responseContent, CancellationToken token)
    {
        using var responseAwaiter = _httpListener.StartListeningToResponseAt(port);
        await _eventAggregator.PublishAsync(new ExternalLoginRequested { RequestUri = authRequestUri });
        var response = await responseAwaiter.WaitAndRespondWith(responseContent, token);
        return _parser.ParseCode(response, expectedState);
    }
}
