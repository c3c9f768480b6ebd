/*
 * Exposes referral info both as a synchronous Option property and through an async fetch.
 */
using System.Threading.Tasks;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Referral
{
    public interface IReferral
    {
        Option<ReferralInfo> Info { get; }
        Task<Option<ReferralInfo>> GetReferral();
    }
}
