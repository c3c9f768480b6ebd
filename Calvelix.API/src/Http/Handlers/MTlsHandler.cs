using System.Security.Authentication;
using NLog;
using Calvelix.API.Certificate;

namespace Calvelix.API.Http.Handlers;

/// <summary>
/// The innermost handler of the clients that must present the client certificate: it sends over
/// TLS 1.2 or newer with the certificate from the provider, or without one when none is installed.
/// </summary>
public class MTlsHandler : HttpClientHandler
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	public MTlsHandler(ICertificateProvider certificateProvider)
	{
		SslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13;
		if (SupportsAutomaticDecompression)
		{
			AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
		}

		var certificate = certificateProvider.GetCertificate();
		if (certificate is null)
		{
			_logger.Warn("No client certificate found, requests go out without one.");
			return;
		}

		ClientCertificateOptions = ClientCertificateOption.Manual;
		ClientCertificates.Add(certificate);
	}
}
