/*
 * SignalR hub pipeline step that decides, before each incoming hub method call, whether the call
 * may run. It reads the public key from the connection-publickey request header and looks up the
 * authentication context for that key. It then asks the context whether the called method is
 * authorized. A missing key or context, a denial, or any exception returns false, which stops the
 * invocation.
 */
using System;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using Calvelix.Infrastructure.Communication.Authentication;

namespace Calvelix.Infrastructure.Communication.SignalR.Pipelines
{
	public class AuthorizationPipelineModule : HubPipelineModule
	{
		private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

		private readonly IAuthenticationService _authenticationService;

		public AuthorizationPipelineModule(IAuthenticationService authenticationService)
		{
			_authenticationService = authenticationService;
		}

		protected override bool OnBeforeIncoming(IHubIncomingInvokerContext context)
		{
			try
			{
				var publicKey = GetPublicKey(context);
				if (string.IsNullOrEmpty(publicKey))
				{
					_logger.Warn("Unauthorized, public key not found");
					return false;
				}

				var authContext = _authenticationService.GetAuthenticationContext(publicKey);
				if (authContext == null)
				{
					_logger.Warn("Unauthorized, auth context not found");
					return false;
				}

				var isAuthorized = authContext.IsAuthorized(context.MethodDescriptor);
				if (!isAuthorized)
					_logger.Warn($"Unauthorized to execute {context.MethodDescriptor.Name}");

				return isAuthorized;
			}
			catch (Exception e)
			{
				_logger.Error(e, "Error occured during authorization");
				return false;
			}
		}

		private static string GetPublicKey(IHubIncomingInvokerContext context)
		{
			// A missing header becomes an empty string, which the caller treats as unauthorized.
			return context.Hub.Context.Headers.Get("connection-publickey") ?? string.Empty;
		}
	}
}
