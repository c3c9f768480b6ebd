using Polly.Timeout;

namespace Calvelix.API.Http.Handlers;

public static class ExceptionHelper
{
	/// <summary>
	/// True for the failures an API call ends with: a failed request, a timeout or a cancellation.
	/// </summary>
	public static bool IsApiException(this Exception exception) =>
		exception is HttpRequestException or OperationCanceledException or TimeoutRejectedException;
}
