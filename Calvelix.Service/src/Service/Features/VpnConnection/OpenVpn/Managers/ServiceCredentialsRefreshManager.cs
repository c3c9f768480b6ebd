/*
 * Keeps stored service credentials in step with sign-in state by reacting to token changes and
 * service start events, deleting the credentials when either token is missing and otherwise
 * starting a background refresh through the credentials provider.
 */
using Calvelix.Messaging;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.ServiceContracts;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;

public class ServiceCredentialsRefreshManager :
    IHandle<TokensChanged>,
    IHandle<VpnServiceStarted>
{
    private readonly IServiceCredentialsProvider _serviceCredentialsProvider;

    public ServiceCredentialsRefreshManager(IEventAggregator eventAggregator, IServiceCredentialsProvider serviceCredentialsProvider)
    {
        _serviceCredentialsProvider = serviceCredentialsProvider;

        // Registers this instance with the aggregator so both handlers below receive their events.
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(TokensChanged message, CancellationToken cancellationToken)
    {
        //logout
        if (message.AuthToken == null || message.RenewToken == null)
        {
            // A null in either token is enough to count as logout, so credentials are removed
            // instead of refreshed.
            await _serviceCredentialsProvider.DeleteServiceCredentials();
            return;
        }

        StartCredentialsRefresh();
    }

    ///<inheritdoc />
    public Task HandleAsync(VpnServiceStarted message, CancellationToken cancellationToken)
    {
        StartCredentialsRefresh();

        return Task.CompletedTask;
    }

    private void StartCredentialsRefresh()
    {
        // The refresh task is not awaited, so both handlers return before the refresh finishes.
        _serviceCredentialsProvider.TryRefreshServiceCredentials().Forget();
    }
}
