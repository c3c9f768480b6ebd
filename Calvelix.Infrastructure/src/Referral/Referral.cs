/*
 * Keeps the signed-in user's referral info in memory, filled from the user API. A UserLoggedIn
 * event refreshes it, and GetReferral serves the cached value, fetching only while Info is still
 * empty. API failures reset Info to None; other exceptions reach the caller.
 */
using Caliburn.Micro;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Referral;
using Calvelix.Utilities.Functional;
using System;
using System.Threading;
using System.Threading.Tasks;
using ReferralApiModel = Calvelix.API.Models.Referral.ReferralResponse;

namespace Calvelix.Infrastructure.Referral
{
    public class Referral : IReferral, IHandle<UserLoggedIn>
    {
        public Option<ReferralInfo> Info { get; private set; } = Option<ReferralInfo>.None;

        private readonly IUserClient _userClient;
        
        public Referral(IUserClient userClient)
        {
            _userClient = userClient;
        }

        public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            await GetReferralFromApi();
        }

        public async Task<Option<ReferralInfo>> GetReferral()
        {
            // Once a fetch has succeeded, this returns without a request, so only a UserLoggedIn
            // event refreshes the value.
            if (Info.HasValue)
            {
                return Info.Value;
            }

            await GetReferralFromApi();

            return Info.HasValue ? Info.Value : Option<ReferralInfo>.None;
        }

        private async Task GetReferralFromApi()
        {
            // Cancels the fetch if it runs past 30 seconds.
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));

            try
            {
                var referralData = await _userClient.GetUserReferralStatus(cancellationTokenSource.Token);
                Info = Map(referralData);
            }
            catch (Exception exception) when (exception.IsApiException())
            {
                // Clears any earlier value too, so a failed refresh after login leaves no stale
                // referral behind.
                Info = Option<ReferralInfo>.None;
            }
        }

        /// <summary>
        /// Flattens the nested Stats counts into ReferralInfo alongside the bonus, tier and link.
        /// </summary>
        private static ReferralInfo Map(ReferralApiModel data) => new(
            data.Bonus,
            data.Stats.Pending,
            data.Stats.Awarded,
            data.Tier,
            data.Link
        );
    }
}
