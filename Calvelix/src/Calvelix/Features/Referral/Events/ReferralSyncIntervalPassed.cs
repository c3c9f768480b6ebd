/*
 * Payload-free event signalling that a referral sync interval has elapsed.
 */
namespace Calvelix.Features.Referral.Events;

public record ReferralSyncIntervalPassed;
