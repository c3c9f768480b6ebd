using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Models;
using Calvelix.API.Models.Referral;

namespace Calvelix.API;

/// <summary>
/// Reads the signed-in user's account data; the HttpClient it is given adds the user's token.
/// A failure status throws HttpRequestException.
/// </summary>
public class UserClient : ApiClientBase, IUserClient
{
    public UserClient(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task<User> GetUser(CancellationToken cancellationToken = default)
    {
        var user = await HttpClient.GetAsync<User>("/v1/account/users/me", cancellationToken);
        // GetUser and GetUserReferralStatus check for content; GetExternalUserDataInfo passes on
        // whatever GetAsync returns.
        EnsureContentReturned(user);

        return user;
    }

    public Task<ExternalUserDataInfo> GetExternalUserDataInfo(CancellationToken cancellationToken = default) =>
        HttpClient.GetAsync<ExternalUserDataInfo>("/v1/account/users/ip", cancellationToken);

    /// <summary>
    /// A missing body gives an empty list, so callers can iterate without a null check.
    /// </summary>
    public async Task<List<string>> GetUserPaymentNotifications(CancellationToken cancellationToken = default) =>
        await HttpClient.GetAsync<List<string>>("/v1/account/users/payment-notifications", cancellationToken)
        ?? new List<string>();

    public async Task<ReferralResponse> GetUserReferralStatus(CancellationToken cancellationToken = default)
    {
        var referral = await HttpClient.GetAsync<ReferralResponse>("/v1/referral/referrer/me", cancellationToken);
        EnsureContentReturned(referral);

        return referral;
    }
}
