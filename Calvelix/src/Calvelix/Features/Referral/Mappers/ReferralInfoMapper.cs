/*
 * Extension methods that copy referral fields between the persisted record, the feature's
 * ReferralInfo model and the socials context. ToInternal copies the link and both payout amounts
 * from stored data. ToContext copies those plus Reward, and adds how the referral view was opened.
 */
using Calvelix.Features.Referral.Models;
using PD = Calvelix.Persistence.Contracts.Referral;

namespace Calvelix.Features.Referral.Mappers;

public static class ReferralInfoMapper
{
    public static ReferralInfo ToInternal(this PD.ReferralData data)
    {
        return new ReferralInfo
        {
            Link = data.Link,
            PossibleMoneyPayout = data.PossibleMoneyPayout,
            PossibleMonthPayout = data.PossibleMonthPayout
        };
    }

    public static ReferralWithSocialsContext ToContext(this ReferralInfo referralInfo, ReferralOpenedVia openedVia)
    {
        return new ReferralWithSocialsContext
        {
            Link = referralInfo.Link,
            PossibleMoneyPayout = referralInfo.PossibleMoneyPayout,
            PossibleMonthPayout = referralInfo.PossibleMonthPayout,
            Reward = referralInfo.Reward,
            OpenedVia = openedVia
        };
    }
}
