/*
 * Declares a MediatR request whose handler answers whether to show the referral notification.
 */
using MediatR;

namespace Calvelix.Features.Referral.Queries
{
    public record ShouldShowReferralNotificationQuery : IRequest<bool>;
}
