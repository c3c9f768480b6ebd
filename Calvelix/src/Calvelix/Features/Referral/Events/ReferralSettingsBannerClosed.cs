/*
 * Event carrying the time at which the referral settings banner was closed.
 */
using System;

namespace Calvelix.Features.Referral.Events;

public record ReferralSettingsBannerClosed
{
    public required DateTimeOffset ClosedAt { get; init; }
}
