/*
 * Listener that receives the number of times the referral link was copied.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenReferralLinkCopyNumberChanged
    {
        void OnReferralLinkCopyNumberChanged(int times);
    }
}
