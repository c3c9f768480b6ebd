using System.Net;
using Calvelix.API.Providers;

namespace Calvelix.API.Http.Handlers;

/// <summary>
/// Resolves the request's host through the application's own resolver (cache, DNS-over-HTTPS)
/// and sends to the address found, keeping the host name in the Host header for the server and
/// for TLS. When nothing is resolved, the request goes out as it was.
/// </summary>
public class DnsResolvingHandler : DelegatingHandler
{
	private readonly IHostnameResolverProvider _hostnameResolverProvider;

	public DnsResolvingHandler(IHostnameResolverProvider hostnameResolverProvider)
	{
		_hostnameResolverProvider = hostnameResolverProvider;
	}

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		var uri = request.RequestUri;
		if (uri is { IsAbsoluteUri: true, HostNameType: UriHostNameType.Dns } && !uri.IsLoopback)
		{
			var resolvedIp = await _hostnameResolverProvider.ResolveHostname(uri.Host);
			if (IPAddress.TryParse(resolvedIp, out var address))
			{
				request.Headers.Host ??= uri.IsDefaultPort ? uri.Host : uri.Authority;
				request.RequestUri = new UriBuilder(uri) { Host = address.ToString() }.Uri;
			}
		}

		return await base.SendAsync(request, cancellationToken);
	}
}
