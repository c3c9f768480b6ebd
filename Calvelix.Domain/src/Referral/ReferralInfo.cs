/*
 * Immutable referral summary holding integer bonus, pending, awarded and tier values plus a link.
 * All values are stored exactly as given, with no validation.
 */
using JetBrains.Annotations;

namespace Calvelix.Domain.Referral;

[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
public class ReferralInfo
{
    public ReferralInfo(int bonus, int pending, int awarded, int tier, string link)
    {
        Bonus = bonus;
        Pending = pending;
        Awarded = awarded;
        Tier = tier;
        Link = link;
    }

    public int Bonus { get; }
    public int Pending { get; }
    public int Awarded { get; }
    public int Tier { get; }
    public string Link { get; }
}
