/*
 * Declares a MediatR request whose handler returns the current ReferralInfo.
 */
using MediatR;
using Calvelix.Features.Referral.Models;

namespace Calvelix.Features.Referral.Queries
{
    public record ReferralInfoQuery : IRequest<ReferralInfo>;
}
