using System.Diagnostics;
using NLog;

namespace Calvelix.API.Http.Handlers;

/// <summary>
/// Logs each request's method, path and outcome with its duration. Query strings and headers are
/// left out, as they may carry keys and tokens.
/// </summary>
public class LoggingHandler : DelegatingHandler
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		var target = $"{request.Method} {request.RequestUri?.GetLeftPart(UriPartial.Path)}";
		var stopwatch = Stopwatch.StartNew();
		try
		{
			var response = await base.SendAsync(request, cancellationToken);
			_logger.Info($"{target} answered {(int)response.StatusCode} in {stopwatch.ElapsedMilliseconds} ms");
			return response;
		}
		catch (Exception ex)
		{
			_logger.Warn($"{target} failed after {stopwatch.ElapsedMilliseconds} ms: {ex.GetType().Name} {ex.Message}");
			throw;
		}
	}
}
