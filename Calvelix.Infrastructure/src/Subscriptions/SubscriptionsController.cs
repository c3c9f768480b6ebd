/*
 * Adapts the subscription API client to domain types: each call awaits the client and converts its
 * optional API model into an optional domain Subscription, turning the text status into an expired
 * flag. GetCurrentSubscription catches any exception, logs it and returns a failed Result.
 * TurnOnAutoRenewal has no handler, so client exceptions reach its caller.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.API.Subscriptions.Clients;
using Calvelix.Domain.Subscriptions;
using Calvelix.Utilities.Functional;
using LogManager = NLog.LogManager;

namespace Calvelix.Infrastructure.Subscriptions
{
    public class SubscriptionsController : ISubscriptionsController
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly ISubscriptionApiClient subscriptionClient;
    
        public SubscriptionsController(ISubscriptionApiClient subscriptionClient) {
            this.subscriptionClient = subscriptionClient;
        }
        
        /// <summary>
        /// A request that throws gives a failed Result; an empty Option means no subscription.
        /// </summary>
        public async Task<Result<Option<Subscription>>> GetCurrentSubscription() {
            try
            {
                return Result.Ok(MapToDomainSubscription(await subscriptionClient.GetCurrentSubscription()));
            }
            catch (Exception e)
            {
                logger.Error(e, "Failed to get the current subscription.");
                // ExceptionalError keeps the caught exception, so callers can inspect it from the
                // failed Result.
                return Result.Fail(new ExceptionalError(e));
            }
        }

        public async Task<Option<Subscription>> TurnOnAutoRenewal(Guid currentSubscriptionId) {
            return MapToDomainSubscription(await subscriptionClient.TurnOnAutoRenewal(currentSubscriptionId));
        }

        private static Option<Subscription> MapToDomainSubscription(Option<API.Subscriptions.Models.Subscription> ov) {
            // Expired is true only when Status equals "Expired" ignoring case, so "EXPIRED" gives
            // true while null or "Active" gives false.
            return ov.HasValue
                ? new Subscription(ov.Value.Id, ov.Value.Name, ov.Value.ExpiresAt, ov.Value.Renewable, string.Equals(ov.Value.Status, "Expired", StringComparison.OrdinalIgnoreCase), ov.Value.Upgradable)
                : Option<Subscription>.None;
        }
    }
}
