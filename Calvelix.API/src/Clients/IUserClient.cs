using Calvelix.API.Models;
using Calvelix.API.Models.Referral;

namespace Calvelix.API.Clients;

public interface IUserClient
{
    Task<User> GetUser(CancellationToken cancellationToken = default);

    Task<ExternalUserDataInfo> GetExternalUserDataInfo(CancellationToken cancellationToken = default);

    /// <summary>
    /// The payment notification types pending for the user, for example "paymentFailed".
    /// </summary>
    Task<List<string>> GetUserPaymentNotifications(CancellationToken cancellationToken = default);

    Task<ReferralResponse> GetUserReferralStatus(CancellationToken cancellationToken = default);
}
