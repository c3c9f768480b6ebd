/*
 * Caches whether the current subscription is active as a SubscriptionState and raises
 * OnSubscriptionRetrieved after each successful fetch or VPN subscription check. Login resets the
 * cache to Unknown and starts a timer that calls RefreshSubscription at the configured interval,
 * and logout resets it and stops the timer. A VPN connection's subscription check overwrites the
 * cache directly. The query methods answer from the cache unless it is Unknown, in which case they
 * refresh once first.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Subscriptions.Enums;
using Calvelix.Domain.Subscriptions.Mappers;
using Calvelix.Domain.Subscriptions.Options;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Subscriptions
{
    public class SubscriptionManager : ISubscriptionManager,
        IHandle<UserLoggedIn>,
        IHandle<UserLoggedOut>,
        IHandle<VpnConnectionSubscriptionChecked>
    {
        private readonly TimeSpan _subscriptionCheckInterval;
        private readonly ISubscriptionsController _subscriptionsController;
        private readonly ITimerObsolete _timer;
        private SubscriptionState _subscriptionState;

        public SubscriptionManager(SubscriptionOptions subscriptionOptions, ISubscriptionsController subscriptionsController, ITimerObsolete timer)
        {
            _subscriptionCheckInterval = subscriptionOptions.SubscriptionCheckInterval;
            _subscriptionsController = subscriptionsController;
            _timer = timer;
        }

        public event EventHandler<SubscriptionEventArgs> OnSubscriptionRetrieved;

        public Task HandleAsync(UserLoggedIn message, System.Threading.CancellationToken cancellationToken)
        {
            ResetSubscriptionState();
            // Resetting before the timer starts makes queries fetch anew instead of returning a
            // state cached before this login.
            _timer.Start(_subscriptionCheckInterval, RefreshSubscription, true);
            return Task.CompletedTask;
        }

        public Task HandleAsync(UserLoggedOut message, System.Threading.CancellationToken cancellationToken)
        {
            ResetSubscriptionState();
            _timer.Stop();
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnConnectionSubscriptionChecked message, System.Threading.CancellationToken cancellationToken)
        {
            _subscriptionState = message.IsValid ? SubscriptionState.Active : SubscriptionState.Expired;
            var eventArgs = new SubscriptionEventArgs(Option<Subscription>.Some(message.ToDomain()));
            OnSubscriptionRetrieved?.Invoke(this, eventArgs);
            return Task.CompletedTask;
        }

        public async Task RefreshSubscription()
        {
            Result<Option<Subscription>> result = await _subscriptionsController.GetCurrentSubscription();

            if (!result.IsSuccess)
            {
                // A failed fetch leaves the cached state and subscribers untouched, so a state at
                // Unknown stays Unknown.
                return;
            }

            Option<Subscription> subscription = result.Value;
            _subscriptionState = subscription.ToSubscriptionState();
            OnSubscriptionRetrieved?.Invoke(this, new SubscriptionEventArgs(subscription));
        }

        /// <summary>
        /// Example: with the state Unknown and a failing controller, the refresh changes nothing,
        /// the second check still sees Unknown, and fallbackValue is returned; with the state
        /// Expired, false is returned without any fetch.
        /// </summary>
        public async Task<bool> IsSubscriptionValid(bool fallbackValue = false)
        {
            if (IsSubscriptionInitialized())
            {
                return IsSubscriptionActive();
            }

            await RefreshSubscription();

            if (!IsSubscriptionInitialized())
            {
                return fallbackValue;
            }

            return IsSubscriptionActive();
        }

        public async Task<SubscriptionState> GetSubscriptionState()
        {
            if (IsSubscriptionInitialized())
            {
                return _subscriptionState;
            }

            // There is no fallback here: if the refresh fails, the cached value is returned as is,
            // which is Unknown after a reset.
            await RefreshSubscription();

            return _subscriptionState;
        }

        /// <summary>
        /// Always fetches from the controller, without reading or updating the cached state or
        /// raising the event; a failed fetch and an empty subscription both give null.
        /// </summary>
        public async Task<DateTime?> GetSubscriptionExpirationDate()
        {
            Result<Option<Subscription>> result = await _subscriptionsController.GetCurrentSubscription();

            if (!result.IsSuccess)
            {
                return null;
            }

            Option<Subscription> subscription = result.Value;

            return subscription.HasValue ? subscription.Value.ExpiresAt : null;
        }

        private bool IsSubscriptionInitialized()
        {
            // Empty and Expired count as initialized too, so only Unknown triggers a refetch.
            return _subscriptionState != SubscriptionState.Unknown;
        }

        private bool IsSubscriptionActive()
        {
            return _subscriptionState == SubscriptionState.Active;
        }

        private void ResetSubscriptionState()
        {
            _subscriptionState = SubscriptionState.Unknown;
        }
    }
}
