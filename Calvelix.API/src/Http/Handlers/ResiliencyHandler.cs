using NLog;
using Calvelix.API.Models;
using Calvelix.API.Options;
using Calvelix.API.Providers;

namespace Calvelix.API.Http.Handlers;

/// <summary>
/// Sends each request through the domain the constrained-URL provider currently allows. When the
/// request cannot reach the API at all, it asks for another available domain and tries once more
/// there. The test API is never redirected.
/// </summary>
public class ResiliencyHandler : DelegatingHandler
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	private readonly IConstrainedUrlProvider _constrainedUrlProvider;
	private readonly ApiOptions _apiOptions;

	public ResiliencyHandler(IConstrainedUrlProvider constrainedUrlProvider, ApiOptions apiOptions)
	{
		_constrainedUrlProvider = constrainedUrlProvider;
		_apiOptions = apiOptions;
	}

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		if (_apiOptions.IsTestApi || request.RequestUri is null)
		{
			return await base.SendAsync(request, cancellationToken);
		}

		var originalUri = request.RequestUri;
		var domain = await _constrainedUrlProvider.GetCachedAvailableDomain();
		request.RequestUri = Unconstrain(originalUri, domain);

		try
		{
			return await base.SendAsync(request, cancellationToken);
		}
		catch (HttpRequestException ex) when (ex.StatusCode is null && !cancellationToken.IsCancellationRequested)
		{
			var alternative = await _constrainedUrlProvider.GetAvailableDomain(request.RequestUri.Host);
			if (string.IsNullOrEmpty(alternative?.Url) || alternative.Url == domain?.Url)
			{
				throw;
			}

			_logger.Warn(ex, $"Request to {request.RequestUri.Host} failed, retrying through another domain.");
			request.RequestUri = Unconstrain(originalUri, alternative);
			return await base.SendAsync(request, cancellationToken);
		}
	}

	private Uri Unconstrain(Uri uri, AvailableDomain domain) =>
		string.IsNullOrEmpty(domain?.Url)
			? uri
			: new Uri(_constrainedUrlProvider.UnconstrainUrl(uri.AbsoluteUri, domain.Url));
}
