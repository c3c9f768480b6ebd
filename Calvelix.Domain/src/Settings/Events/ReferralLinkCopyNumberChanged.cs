/*
 * Immutable event record carrying the referral link copy count, required at creation.
 */
namespace Calvelix.Domain.Settings.Events
{
    public record ReferralLinkCopyNumberChanged
    {
        public required int Times
        {
            get;
            init;
        }
    }
}
