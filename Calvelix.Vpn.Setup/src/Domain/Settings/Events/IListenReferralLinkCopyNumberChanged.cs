/*
 * Callback contract that delivers an integer count to implementers and returns void.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenReferralLinkCopyNumberChanged
    {
        void OnReferralLinkCopyNumberChanged(int times);
    }
}
