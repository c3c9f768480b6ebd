/*
 * Chooses which domain API calls should use. An alternative domain is taken from
 * GetAvailableDomainQuery only when CanUseAlternativeDomain holds. In every other case, including
 * a null query result, the fixed default domain is returned with IsProxy false. UnconstrainUrl
 * then rewrites a URL by swapping the default domain text for the chosen one.
 */
using MediatR;
using Calvelix.API.Models;
using Calvelix.API.Providers;
using Calvelix.Infrastructure.Networking.VPN;
using Calvelix.Service.Features.RestrictedMode.Queries;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.ServiceContracts.VpnConnection.Models;
using AvailableDomainModel = Calvelix.Service.Features.RestrictedMode.Models.AvailableDomain;

namespace Calvelix.Service.Common.Api.Providers;

public class ConstrainedUrlProvider : IConstrainedUrlProvider
{
	private readonly IMediator _mediator;
	private readonly IComputerVpnStatusProvider _computerVpnStatusProvider;

	private const string DefaultDomain = "primary-domain.example";
	private const string CalvelixBaseDomain = "base-host.example";

	public ConstrainedUrlProvider( IMediator mediator, IComputerVpnStatusProvider computerVpnStatusProvider )
	{
		_mediator = mediator;
		_computerVpnStatusProvider = computerVpnStatusProvider;
	}

	public async Task<API.Models.AvailableDomain> GetAvailableDomain( string? unavailableDomain = null ) =>
		await GetCachedAvailableDomain();

	public async Task<API.Models.AvailableDomain> GetCachedAvailableDomain()
	{
		if ( await CanUseAlternativeDomain() )
		{
			var availableDomain = await _mediator.Send( new GetAvailableDomainQuery() );
			// A null query result falls back to the default domain instead of failing.
			return availableDomain != null ? Map( availableDomain ) : GetDefaultDomain();
		}

		return GetDefaultDomain();
	}


	public API.Models.AvailableDomain GetDefaultDomain() => new API.Models.AvailableDomain( DefaultDomain, false, CalvelixBaseDomain );

	public string UnconstrainProxyUrl( string availableUrl ) => availableUrl;

	public string UnconstrainUrl( string url, string availableUrl ) => url.Replace( DefaultDomain, availableUrl );

	private async Task<bool> CanUseAlternativeDomain()
	{
		var restrictedMode = await _mediator.Send( new GetRestrictedModeQuery() );
		var connectionState = await _mediator.Send<VpnConnectionState>( new VpnConnectionStateQuery() );
		// All three conditions must hold; VpnState must differ from the enum's zero value. Both
		// mediator queries run on each call, while && skips the VPN status provider unless the
		// first two checks pass.
		return restrictedMode.IsNoBordersEnabled && connectionState.VpnState != default && !await _computerVpnStatusProvider.IsConnectedWithCalvelix();
	}

	private static API.Models.AvailableDomain Map( AvailableDomainModel a )
	{
		return new API.Models.AvailableDomain( a.Url, a.IsProxy, a.HostName );
	}
}
