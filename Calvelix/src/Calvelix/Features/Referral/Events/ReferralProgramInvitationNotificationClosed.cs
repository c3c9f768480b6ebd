/*
 * Event carrying when the referral invitation notification was closed and whether it was
 * dismissed.
 */
using System;

namespace Calvelix.Features.Referral.Events;

public record ReferralProgramInvitationNotificationClosed
{
    public required DateTimeOffset ClosedAt { get; init; }
    public required bool InvitationDismissed { get; init; }
}
