/*
 * Fetches the user's referral status from the API, maps it into ReferralInfo and caches it in
 * Info. GetReferral serves the cache when it holds a value and otherwise fetches; each login
 * refreshes the cache.
 */
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Referral;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;
using SfReferral = Calvelix.API.Models.Referral;

namespace Calvelix.Infrastructure.Referral
{
    public class Referral : IReferral, IListenUserLogin
    {
        private readonly IUserClient _userClient;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private Option<ReferralInfo> _info = Option<ReferralInfo>.None;

        public Referral(IUserClient userClient)
        {
            _userClient = userClient;
        }

        public Option<ReferralInfo> Info
        {
            get => _info;
            private set => _info = value;
        }

        public async Task<Option<ReferralInfo>> GetReferral()
        {
            // A cached value is returned without a request, so it stays until the next login
            // refresh.
            if (Info.HasValue)
                return Info;

            await UpdateReferral().ConfigureAwait(false);

            return Info.HasValue ? Info.Value : Option<ReferralInfo>.None;
        }

        private async Task UpdateReferral()
        {
            try
            {
                // The request is bounded to 30 seconds; exceptions that IsApiException accepts
                // reset the cache to None, while any other exception propagates.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                var sfReferral = await _userClient.GetUserReferralStatus(cts.Token).ConfigureAwait(false);
                Info = ToCalvelixReferral(sfReferral);
            }
            catch (Exception ex)  when (ExceptionHelper.IsApiException(ex))
            {
                Info = Option<ReferralInfo>.None;
            }
        }

        private static ReferralInfo ToCalvelixReferral(SfReferral sf)
        {
            return new ReferralInfo(sf.Bonus, sf.Stats.Pending, sf.Stats.Awarded, sf.Tier, sf.Link);
        }

        /// <summary>
        /// Runs unawaited by the caller, so GetReferral may still see None, and fetch on its own,
        /// if called before this refresh completes.
        /// </summary>
        public async void OnUserLoggedIn(User user)
        {
            await UpdateReferral().ConfigureAwait(false);
        }
    }
}
