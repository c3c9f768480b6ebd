namespace Calvelix.API.Http.Handlers;

/// <summary>
/// Turns transport failures below it (sockets, streams) into HttpRequestException, so callers
/// catch API failures by ExceptionHelper.IsApiException. Failure statuses pass through as
/// responses; a cancellation stays a cancellation.
/// </summary>
public class ExceptionHandler : DelegatingHandler
{
	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		try
		{
			return await base.SendAsync(request, cancellationToken);
		}
		catch (Exception ex) when (!ex.IsApiException())
		{
			throw new HttpRequestException($"{request.Method} {request.RequestUri?.GetLeftPart(UriPartial.Path)} failed: {ex.Message}", ex);
		}
	}
}
