/*
 * Declares a MediatR request whose handler answers whether to show the referral settings banner.
 */
using MediatR;

namespace Calvelix.Features.Referral.Queries
{
    public record ShouldShowReferralSettingsBannerQuery : IRequest<bool>;
}
