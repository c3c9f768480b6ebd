using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Requests;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Subscriptions;

namespace Calvelix.Infrastructure.Subscriptions
{
    public class SubscriptionsController : ISubscriptionsController
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IUserClient userClient;
    
        public SubscriptionsController(IUserClient userClient) {
            this.userClient = userClient;
        }
        
        public async Task<Option<Subscription>> GetCurrentSubscription() {
            // The request is cancelled if it runs past 15 seconds. The token source is disposed
            // only after the awaited call finishes.
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            var optionSubscription = await userClient.GetLatestSubscription(cancellationTokenSource.Token);

            return MapToDomainSubscription(optionSubscription);
        }

        public async Task<Option<Subscription>> TurnOnAutoRenewal(Guid currentSubscriptionId) {
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            var renewableSubscription = await userClient.TurnOnAutoRenewal(currentSubscriptionId, cancellationTokenSource.Token);

            return MapToDomainSubscription(renewableSubscription);
        }


        /// <summary>
        /// A missing API subscription maps to None. Any status other than "Expired", compared
        /// ignoring case, counts as active, including a null status.
        /// </summary>
        private static Option<Subscription> MapToDomainSubscription(Option<API.Models.Subscription> ov) {
            return ov.HasValue
                ? new Subscription(ov.Value.Id, ov.Value.Name, ov.Value.ExpiresAt, ov.Value.Renewable, !string.Equals(ov.Value.Status, "Expired", StringComparison.OrdinalIgnoreCase), ov.Value.Upgradable)
                : Option<Subscription>.None;
        }
    }
}
