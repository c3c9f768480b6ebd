/*
 * Decorates a SignalR hub request parser. The raw message is first read as an envelope holding a
 * public key and an encrypted payload. The key selects an authentication context, whose connection
 * encrypter decrypts the payload to UTF-8 text. The inner parser then parses that text. Any
 * failure is logged and rethrown.
 */
using System;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Json;
using Newtonsoft.Json;
using NLog;
using Calvelix.Infrastructure.Communication.Authentication;
using Calvelix.Infrastructure.Communication.SignalR.Models;

namespace Calvelix.Infrastructure.Communication.SignalR
{
	public class EncryptedHubRequestParser : IHubRequestParser
	{
		private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

		private readonly IAuthenticationService _authenticationService;
		private readonly IHubRequestParser _innerRequestParser;

		public EncryptedHubRequestParser(IAuthenticationService authenticationService, IHubRequestParser innerRequestParser)
		{
			_authenticationService = authenticationService;
			_innerRequestParser = innerRequestParser;
		}

		public HubRequest Parse(string data, JsonSerializer serializer)
		{
			try
			{
				var invocation = serializer.Parse<EncryptedHubInvocation>(data);
				var authContext = _authenticationService.GetAuthenticationContext(invocation.PublicKey);

				return _innerRequestParser.Parse(authContext.ConnectionEncrypter.DecryptToUtf8(invocation.Payload), serializer);
			}
			catch (Exception e)
			{
				_logger.Error(e, "Failed to parse encrypted hub request");
				// A bare throw keeps the original stack trace for the caller.
				throw;
			}
		}
	}
}
