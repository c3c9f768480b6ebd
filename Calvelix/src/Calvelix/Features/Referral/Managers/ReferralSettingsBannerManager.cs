/*
 * Stores when the referral settings banner was closed for the current user on each
 * ReferralSettingsBannerClosed event. The user ID is resolved first; without one the event is
 * logged as an error and dropped. Otherwise the repository upsert replaces only BannerClosedAt and
 * keeps the rest of the stored banner record.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication;
using Calvelix.Features.Referral.Events;
using Calvelix.Persistence.Contracts.Referral;
using NLog;
using Caliburn.Micro;

namespace Calvelix.Features.Referral.Managers;

public class ReferralSettingsBannerManager(
    IReferralBannerDataRepository referralBannerDataRepository,
    IUserManager userManager) : 
    IHandle<ReferralSettingsBannerClosed>
{
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    public async Task HandleAsync(ReferralSettingsBannerClosed message, CancellationToken cancellationToken)
    {
        var userId = await GetUserId();
        if (userId == null)
        {
            _logger.Error("Failed to set referral banner closed time, because failed to fetch user ID");
            return;
        }
        
        await referralBannerDataRepository.UpsertReferralBannerData(
            userId,
            a => a with { BannerClosedAt = message.ClosedAt });
    }

    private async Task<string?> GetUserId()
    {
        return await userManager.GetUserId();
    }
}
