/*
 * Records each close of the referral invitation notification in per-user data, counting dismissals
 * within a window. On each close event it resolves the user and the referral experiment config,
 * which supplies the window length; if either is missing, it logs an error and writes nothing. If
 * the stored counter start plus the window falls before the close time, the counter restarts at
 * this close. Otherwise the close time and dismissed flag are updated, and the dismiss count grows
 * by one when this close is a dismissal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments;
using Calvelix.Features.Referral.ExperimentConfigs;
using Calvelix.Features.Referral.Events;
using Calvelix.Persistence.Contracts.Referral;
using NLog;
using Caliburn.Micro;

namespace Calvelix.Features.Referral.Managers;

public class ReferralNotificationManager(
    IReferralNotificationDataRepository referralNotificationDataRepository,
    IExperimentService experimentService,
    IUserManager userManager) :
    IHandle<ReferralProgramInvitationNotificationClosed>
{
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public async Task HandleAsync(ReferralProgramInvitationNotificationClosed message, CancellationToken cancellationToken)
    {
        var userId = await userManager.GetUserId();
        if (userId == null)
        {
            _logger.Error("Failed to update referral notification data, reason: failed to fetch user ID");
            return;
        }
        
        var config = await GetReferralExperimentConfig();
        if (config == null)
        {
            _logger.Error("Failed to update referral notification data, because experiment config not found");
            return;
        }
        
        var referralNotificationData = await referralNotificationDataRepository.GetReferralNotificationData(userId);
        // With no stored data the start is MinValue, so the first close always restarts the
        // counter.
        var currentCounterStartedAt = referralNotificationData?.NotificationCounterStartedAt ?? DateTimeOffset.MinValue;
        // E.g. counter started on day 0 with a 7-day window: a close on day 9 restarts it, a close
        // on day 5 keeps counting.
        var needsToResetCounter = currentCounterStartedAt.Add(config.ResetHideNotificationCounterAfter) < message.ClosedAt;
        
        if (needsToResetCounter)
        {
            _logger.Info("Referral notification counter restarted");
            await referralNotificationDataRepository.UpsertReferralNotificationData(
                userId,
                a => a with
                {
                    LastNotificationClosedAt = message.ClosedAt,
                    NotificationCounterStartedAt = message.ClosedAt,
                    WasLastNotificationDismissed = message.InvitationDismissed,
                    TotalDismissCount = message.InvitationDismissed ? 1 : 0
                });
            // Returning here keeps the second upsert from also running and counting the close
            // twice.
            return;
        }

        await referralNotificationDataRepository.UpsertReferralNotificationData(
            userId,
            a => a with
            {
                LastNotificationClosedAt = message.ClosedAt,
                WasLastNotificationDismissed = message.InvitationDismissed,
                TotalDismissCount = message.InvitationDismissed ? a.TotalDismissCount + 1 : a.TotalDismissCount
            });
    }

    private async Task<ReferralExperimentConfig?> GetReferralExperimentConfig()
    {
        return await experimentService.GetExperimentConfig<ReferralExperimentConfig>("feature_raf_exposure_improvements_windows");
    }
}
