/*
 * Declares a ReferralInfo option property and an async getter that returns the same option type.
 */
using Calvelix.Domain.Functional;
using System.Threading.Tasks;

namespace Calvelix.Domain.Referral
{
    public interface IReferral
    {
        Option<ReferralInfo> Info { get; }
        Task<Option<ReferralInfo>> GetReferral();
    }
}
