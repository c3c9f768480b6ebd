/*
 * Wraps a VPN protocol strategy so that Initialize refuses an invalid subscription before the
 * inner protocol is initialized. When the cached state is not valid, it asks the subscription API
 * and stores the answer. It then publishes a subscription-checked event, and throws an
 * authorization VpnConnectionException if the status is not active. A failed or empty API response
 * is only logged, so initialization continues. All other members forward to the inner protocol
 * unchanged.
 */
using System;
using System.Threading.Tasks;
using Calvelix.API.Subscriptions.Clients;
using Calvelix.API.Subscriptions.Models;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

using FluentResults;

using NLog;

namespace Calvelix.Service.Features.VpnConnection.Protocols;

public class SubscriptionValidationDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnProtocolStrategy _protocol;
    private readonly ISubscriptionApiClient _subscriptionApiClient;
    private readonly IEventAggregator _eventAggregator;
    private readonly IVpnConnectionContext _context;
    /// <summary>
    /// Not readonly: EnsureSubIsNotInvalid replaces it with an updated copy after the API answers,
    /// so once the subscription is found valid, later Initialize calls on this instance skip the
    /// API.
    /// </summary>
    private SubscriptionState _subState;

    public SubscriptionValidationDecorator(IVpnProtocolStrategy protocol, ISubscriptionApiClient subscriptionApiClient,
        IEventAggregator eventAggregator, IVpnConnectionContext context, SubscriptionState subState)
    {
        _protocol = protocol;
        _subscriptionApiClient = subscriptionApiClient;
        _eventAggregator = eventAggregator;
        _context = context;
        _subState = subState;
    }

    public VpnProtocol Protocol => _protocol.Protocol;
    
    public async Task Connect()
    {
        await _protocol.Connect();
    }

    public async Task Disconnect()
    {
        await _protocol.Disconnect();
    }

    public async ValueTask DisposeAsync()
    {
        await _protocol.DisposeAsync();
    }

    public async Task Initialize()
    {
        // The sub-check span covers only the validation; if validation throws, the inner
        // Initialize never runs.
        using (_context.ConnectionTransaction.StartChild("sub-check-stage"))
        {
            _logger.Info($"Started validating subscription on initialise. ConnectionId: {_context.ConnectionId}");
            await EnsureSubIsNotInvalid();
            _logger.Info($"Finished validating subscription on initialise. ConnectionId: {_context.ConnectionId}");
        }
        await _protocol.Initialize();
    }

    public async Task Reconnect()
    {
        await _protocol.Reconnect();
    }

    public void WithCallbacks(Callbacks.ProtocolCallbacks callbacks)
    {
        _protocol.WithCallbacks(callbacks);
    }
    
    private async Task EnsureSubIsNotInvalid()
    {
        // A cached valid state returns at once with no network call.
        if (_subState.IsSubscriptionValid)
        {
            return;
        }

        var subResult = await FetchSubscriptionFromApi();

        if (subResult.IsSuccess)
        {
            var subStateChangedMessage = MapSubscriptionResponse(subResult.Value);

            // State is updated and the event published before the throw, so listeners learn of an
            // invalid subscription even though Initialize fails.
            _subState = _subState with { IsSubscriptionValid = subStateChangedMessage.IsValid };

            await _eventAggregator.PublishAsync(subStateChangedMessage);

            if (!subStateChangedMessage.IsValid)
            {
                _logger.Warn("Invalid subscription.");
                throw new VpnConnectionException(VpnErrors.General.Authorization, "Invalid subscription");
            }
        }
        else
        {
            // An unknown subscription counts as not invalid: the connection proceeds, _subState
            // stays unchanged, and the next Initialize asks the API again.
            _logger.Warn("Failed to fetch subsciption data. Subscription unkown.");
            return;
        }
    }

    private async Task<Result<Subscription>> FetchSubscriptionFromApi()
    {
        // Exceptions from the client become a failed Result carrying only their message, and an
        // absent value becomes "Received empty response", so the caller only checks IsSuccess.
        try
        {
            var subscription = await _subscriptionApiClient.GetCurrentSubscription();
            return subscription.HasValue ? Result.Ok(subscription.Value) : Result.Fail<Subscription>("Received empty response");
        }
        catch (Exception ex)
        {
            return Result.Fail<Subscription>(ex.Message);
        }
    }

    /// <summary>
    /// Validity rests only on Status matching "active" ignoring case; for example, "Active" is
    /// valid, while "expired" or null is not.
    /// </summary>
    private static VpnConnectionSubscriptionChecked MapSubscriptionResponse(Subscription subscription)
    {
        return new VpnConnectionSubscriptionChecked
        {
            Id = subscription.Id,
            Name = subscription.Name,
            ExpiresAt = subscription.ExpiresAt,
            IsRenewable = subscription.Renewable,
            IsValid = string.Equals(subscription.Status, "active", StringComparison.OrdinalIgnoreCase),
            IsUpgradable = subscription.Upgradable
        };
    }
}
