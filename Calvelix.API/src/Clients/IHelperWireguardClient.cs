/*
 * Extends the wireguard client with an event raised when authentication tokens expire.
 */
using Calvelix.API.Http.Handlers;

namespace Calvelix.API.Clients;

public interface IHelperWireguardClient : IWireguardClient
{
	event EventHandler<AuthenticationTokenRenewFailEventArgs> OnTokensExpired;
}
